/// <summary>
/// Copies v into an array of exactly length, filling missing slots, or every slot when v is null,
/// with new T.
/// </summary>
public class RestoreScript {
	public static T[] Restore<T> (T[] v, int length) where T : new() {
		var r = new T[length];
		for (int i = 0; i < length; i++)
			r [i] = v != null && i < v.Length ? v [i] : new T ();
		return r;
	}
}
