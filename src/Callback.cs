/// <summary>
/// Void delegate shapes taking zero, one or two arguments, passed around as callbacks.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T obj);
public delegate void Callback<T1, T2>(T1 obj, T2 obj1);
