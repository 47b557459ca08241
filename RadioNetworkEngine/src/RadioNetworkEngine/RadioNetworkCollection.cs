/*
 * Typed list of RadioNetwork objects built on CollectionBase, with a cast on every read. Remove
 * and Contains find entries by the items' own Equals.
 */
namespace DalleTro.RadioNetworkEngine
{
  using System;
  using System.Collections;

  public sealed class RadioNetworkCollection : CollectionBase
  {
    public void Add( RadioNetwork obj )
    {
      List.Add(obj);
    }

    public void Remove( RadioNetwork obj )
    {
      List.Remove(obj);
    }

    public bool Contains( RadioNetwork value )
    {
      return List.Contains(value);
    }


    public RadioNetwork this[int index]
    {
      get
      {
        return (RadioNetwork)List[index];
      }

      set
      {
        List[index] = value;
      }
    }
  }
}
