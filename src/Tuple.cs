/*
 * Small mutable containers. Pair holds two settable values and can be built empty, and each larger
 * Tuple derives from the next smaller one, so a Tuple<T1, T2, T3> is also a Tuple<T1, T2> and a
 * Tuple<T1>.
 */
using System;

public class Pair<T, U> {
    public Pair() {
    }

    public Pair(T first, U second) {
        this.First = first;
        this.Second = second;
    }
	
	public T First { get; set; }
	public U Second { get; set; }
};

public class Tuple<T1>
{
    public Tuple(T1 item1)
    {
        this.Item1 = item1;
    }

    public T1 Item1 { get; set; }
}
 
public class Tuple<T1, T2> : Tuple<T1>
{
    public Tuple(T1 item1, T2 item2)
        : base(item1)
    {
        this.Item2 = item2;
    }

    public T2 Item2 { get; set; }
}
 
public class Tuple<T1, T2, T3> : Tuple<T1, T2>
{
    public Tuple(T1 item1, T2 item2, T3 item3)
        : base(item1, item2)
    {
        this.Item3 = item3;
    }

    public T3 Item3 { get; set; }
}
