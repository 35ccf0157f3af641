/*
 * Two-way lookup over a dictionary. Add throws on a duplicate key, and both Map overloads scan the
 * entries with First, throwing InvalidOperationException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.TSC.SurveyCalculation.Core
{
  public class MappingTable<T1, T2>
  {
    private Dictionary<T1, T2> dictionary = new Dictionary<T1, T2>();

    public void Add(T1 obj1, T2 obj2)
    {
      dictionary.Add(obj1, obj2);
    }

    public T1 Map(T2 obj2)
    {
      return dictionary.First(p => p.Value.Equals(obj2)).Key;
    }

    public T2 Map(T1 obj1)
    {
      return dictionary.First(p => p.Key.Equals(obj1)).Value;
    }
  }
}
