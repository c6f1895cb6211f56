/// <summary>
/// <para>Callback.</para>
/// </summary>
public delegate void Callback();

/// <summary>
/// <para>Callback.</para>
/// </summary>
public delegate void Callback<T>   (T arg1);

/// <summary>
/// <para>Callback.</para>
/// </summary>
public delegate void Callback<T,U> (T arg1, U arg2);

/// <summary>
/// <para>Callback.</para>
/// </summary>
public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3);
