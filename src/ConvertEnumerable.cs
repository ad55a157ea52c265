/*
 * Wraps a sequence so that each element passes through a converter as it is read; the static
 * Create factory lets the compiler infer both type arguments from its arguments.
 */
using System.Collections.Generic;
using System;

public static class ConvertEnumerable
{
    public static IEnumerable<NewElementT> Create<NewElementT, OrigElementT>(IEnumerable<OrigElementT> origEnumerable, Func<OrigElementT, NewElementT> converter)
    {
        return new ConvertEnumerable<NewElementT, OrigElementT>(origEnumerable, converter);
    } 
}

public class ConvertEnumerable<NewElementT, OrigElementT> : IEnumerable<NewElementT>
{
    private IEnumerable<OrigElementT> _origEnumerable;
    private Func<OrigElementT, NewElementT> _converter;
    
    public ConvertEnumerable(IEnumerable<OrigElementT> origEnumerable, Func<OrigElementT, NewElementT> converter)
    {
        _origEnumerable = origEnumerable;
        _converter = converter;
    }

    public IEnumerator<NewElementT> GetEnumerator()
    {
        // Conversion is lazy and repeated: nothing runs until enumeration, and each new
        // enumeration calls the converter again on the wrapped sequence's current contents.
        foreach (var elem in _origEnumerable)
        {
            yield return _converter(elem);
        }
    }
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
