// Replacement for NGUI's UILabel. There is no renderer: a label prints its text when the text changes.
using UnityEngine;

public class UILabel : UIWidget
{
    public NGUIText.Alignment alignment;
    public Font trueTypeFont;
    public UIFont bitmapFont;
    string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            if (value == mText) return;
            mText = value;
            Debug.Log("[" + name + "] " + value);
        }
    }
}
