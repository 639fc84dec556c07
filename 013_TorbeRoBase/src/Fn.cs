namespace TorbeRo.Base
{
    /// <summary>A function with no argument; the last type argument is the result.</summary>
    public delegate TResult Fn<TResult>();

    /// <summary>A function of two arguments; the last type argument is the result.</summary>
    public delegate TResult Fn<T1, T2, TResult>(T1 arg1, T2 arg2);

    /// <summary>A function of four arguments; the last type argument is the result.</summary>
    public delegate TResult Fn<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
