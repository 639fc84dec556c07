/*
 * Carries one value of any type as event data; Value, GetItem, Item and A all return the value
 * given to the constructor.
 */
using System;
using System.Diagnostics;

public class PayloadEventArgs<T0> : EventArgs
{
    private readonly T0 m_Value;

    [DebuggerStepThrough]
    public PayloadEventArgs(T0 val)
    {
        m_Value = val;
    }

    public T0 Value
    {
        [DebuggerStepThrough]
        get { return m_Value; }
    }

    public T0 GetItem() { return Value; }
    public T0 Item { get { return Value; } }
    public T0 A() { return Value; }
}
