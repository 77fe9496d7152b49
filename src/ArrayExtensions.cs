/// <summary>
/// Sets every slot of an array to one value; a null array is ignored.
/// </summary>
public static class  ArrayExtensions {
	public static void Init<T>(this T[] array, T defaultValue) {
		if (array == null) {
			return;
		}
		for(var i=0;i<array.Length;i++) {
			array[i] = defaultValue;
		}
	}
}
