/*
 * Holds a four-part version fix1.fix2.cold.update, parsed from dotted text and written back in the
 * same form. The comparison operators look only at cold and then update, so versions that differ
 * only in fix1 or fix2 count as equal.
 */
using System;

public class UpdateVersion {
	public int fix1;
	public int fix2;
	public int cold;
	public int update;

	public UpdateVersion() {
		SetDefaultVersion();
	}

	private void SetDefaultVersion() {
		fix1 = 1;
		fix2 = 0;
		cold = 0;
		update = 0;
	}

	/// <summary>
	/// Needs exactly four dot-separated integers. A wrong part count leaves the fields unchanged,
	/// but an integer parse error resets them to 1.0.0.0. Either way the method returns false.
	/// </summary>
	public bool Parse(string version) {
		bool isOk = false;
		if(!String.IsNullOrEmpty(version)) {
			string[] versions = version.Split('.');
			if(versions.Length == 4) {
				try {
					this.fix1 = int.Parse(versions[0]);
					this.fix2 = int.Parse(versions[1]);
					this.cold = int.Parse(versions[2]);
					this.update = int.Parse(versions[3]);
					isOk = true;
				} catch(Exception e) {
					DebugUtil.Log("Parse version number error" + e);
					SetDefaultVersion();
				}
			}
		}

		return isOk;
	}

	public override string ToString() {
		return fix1 + "." + fix2 + "." + cold + "." + update;
	}

	/// <summary>
	/// Every field is an int, so the shallow copy is independent of the original.
	/// </summary>
	public UpdateVersion Clone() {
		return base.MemberwiseClone() as UpdateVersion;
	}

	public static bool operator > (UpdateVersion v1, UpdateVersion v2) {
		if(v1.cold != v2.cold) {
			return v1.cold > v2.cold;
		} else if(v1.update != v2.update) {
			return v1.update > v2.update;
		} else {
			return false;
		}
	}

	public static bool operator < (UpdateVersion v1, UpdateVersion v2) {
		if(v1.cold != v2.cold) {
			return v1.cold < v2.cold;
		} else if(v1.update != v2.update) {
			return v1.update < v2.update;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Two nulls are equal, and a null is not equal to a non-null version.
	/// </summary>
	public static bool operator == (UpdateVersion v1, UpdateVersion v2) {
		if(ReferenceEquals(v1, null) || ReferenceEquals(v2, null)) {
			return ReferenceEquals(v1, v2);
		}
		return v1.cold == v2.cold && v1.update == v2.update;
	}

	public static bool operator != (UpdateVersion v1, UpdateVersion v2) {
		return !(v1 == v2);
	}
}
