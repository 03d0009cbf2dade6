/// <summary>
/// One shared instance of T, made on first use and kept for the whole session.
/// </summary>
public static class Singleton<T> where T : new()
{
	private static T instance = new T();

	public static T Instance
	{
		get { return instance; }
		set { instance = value; }
	}
}
