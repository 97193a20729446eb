/*
 * Tests MD5Data, MD5DataCollection, ZlibUtil and FileHelper against the empty Device folder that
 * World makes for each test. The tests check how lines are parsed, how a save reads back, a
 * compress round trip and how a config or file loads again by URL.
 */
using System.IO;
using System.Linq;
using System.Text;
using JsonFx.Serialization;
using Xunit;

/// <summary>MD5 lists, zlib and FileHelper.</summary>
public class HelperTests : World
{
    [Fact]
    public void Md5_HashesAsLowercaseHex()
    {
        // The empty string must still hash, to the standard MD5 digest of zero bytes.
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Data.createMd5("hello"));
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Data.createMd5(""));
    }

    [Fact]
    public void Md5Collection_ParsesThreeFieldLines_KeepsTheFirstOfARepeatedKey()
    {
        // Only "a,1,p/a" and "d,4,p/d" survive. "b,2" has two fields and "c,3,p/c,x" has four, so
        // both are rejected. The later "a,9,p/z" loses to the first a. Mixed CRLF and LF line ends
        // and the trailing empty line are accepted.
        MD5DataCollection list = new MD5DataCollection("a,1,p/a\r\nb,2\r\nc,3,p/c,x\r\na,9,p/z\nd,4,p/d\n\n");

        Assert.Equal(new[] { "a", "d" }, list.Keys.OrderBy(k => k));
        Assert.Equal("a,1,p/a", list["a"].ToString());
        Assert.Null(MD5Data.TryParse("a,b"));
    }

    [Fact]
    public void Md5Collection_SaveThenInitGivesTheSameEntries_AndStreamWritesLines()
    {
        string path = Device + "/md5.txt";
        Directory.CreateDirectory(Device);
        // Values come back in no fixed order, so the check sorts them first.
        new MD5DataCollection("a,1,p/a\nb,2,p/b").Save(path);
        MD5DataCollection read = new MD5DataCollection(File.ReadAllText(path));
        Assert.Equal(new[] { "a,1,p/a", "b,2,p/b" }, read.Values.Select(v => v.ToString()).OrderBy(v => v));

        // After OpenStream on the saved file, the file holds only the two lines written
        // afterwards, so the stream starts the file anew. The second CloseStream must not throw.
        read.OpenStream(path);
        read.Write("c,3,p/c");
        read.Write("d,4,p/d");
        read.CloseStream();
        read.CloseStream();
        Assert.Equal(new[] { "c,3,p/c", "d,4,p/d" }, File.ReadAllLines(path));
    }

    [Fact]
    public void Zlib_DecompressGivesTheInputBack_AndRepetitiveInputShrinks()
    {
        // The text is 200 copies of one phrase, with multibyte UTF-8 characters in it.
        byte[] input = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("更新包 update ", 200)));

        byte[] packed = ZlibUtil.Compress(input);

        Assert.True(packed.Length < input.Length / 10);
        // 0x78 is the first byte of a zlib header for deflate with a 32 KB window.
        Assert.Equal(0x78, packed[0]);
        Assert.Equal(input, ZlibUtil.DeCompress(packed));
    }

    [Fact]
    public void FileHelper_SaveFileMakesFoldersAndTruncates_AndLoadsByUrl()
    {
        string path = Device + "/a/b/c.txt";
        Assert.True(FileHelper.SaveFile(path, "a long first text"));
        // The shorter second text leaves no tail of the first, so SaveFile truncates. The missing
        // folders a/b were created on the first save.
        Assert.True(FileHelper.SaveFile(path, "short"));
        Assert.Equal("short", File.ReadAllText(path));
        Assert.True(FileHelper.SaveFile(Device + "/d/e.bin", new byte[] { 1, 2 }));
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Device + "/d/e.bin"));

        Assert.Equal("short", FileHelper.LoadFile("file:///" + path));
        Assert.Null(FileHelper.LoadFile("file:///" + Device + "/none.txt"));
    }

    [Fact]
    public void FileHelper_SaveJsonConfig_IsReadBackWithTheSameFields()
    {
        // The JSON that SaveJsonConfig writes must be readable by JsonFx's JsonReader into the
        // same UpdateConfig fields.
        UpdateConfig config = new UpdateConfig { url = "file:///srv", sl_url = "file:///list" };

        FileHelper.SaveJsonConfig(Device + "/cfg/online.cfg", config);
        UpdateConfig read = JsonReader.Deserialize<UpdateConfig>(File.ReadAllText(Device + "/cfg/online.cfg"));

        Assert.Equal("file:///srv", read.url);
        Assert.Equal("file:///list", read.sl_url);
    }
}
