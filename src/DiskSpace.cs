#if MOD_IO

using UnityEngine;

public class DiskSpace
{
	public static long FreeSpece {
		get {
			return -1;
		}
	}
}
#endif
