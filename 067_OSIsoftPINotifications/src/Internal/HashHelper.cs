/*
 * Combines one to six values into a single int hash. Each overload seeds a fresh HashState from 0
 * and feeds its arguments in order, so the same values in a different order usually hash
 * differently, and a null argument counts as 0.
 */
namespace OSIsoft.PINotifications.Internal
{
  internal static class HashHelper
  {
    /// <summary>
    /// This is a mutable struct: Update changes the local variable in place, so a copy taken by
    /// value would carry on separately from the original.
    /// </summary>
    private struct HashState
    {
      private const int Prime1 = -2128831035;
      private const int Prime2 = 16777619;
      private int _state;

      public HashState(int state)
          : this()
      {
        _state = state + Prime1;
      }

      public void Update<T>(T item)
      {
        // The * operator binds tighter than ^, so the state is multiplied by Prime2 first and then
        // XORed with the item's hash; unchecked lets the product wrap instead of throwing in a
        // checked build.
        _state = unchecked(_state * Prime2 ^ (item == null ? 0 : item.GetHashCode()));
      }

      public int FinalGetHashCode()
      {
        return _state;
      }
    }

    public static int GetHashCode<T>(T item)
    {
      var hashState = new HashState(0);
      hashState.Update(item);
      return hashState.FinalGetHashCode();
    }

    public static int GetHashCode<T1, T2>(T1 item1, T2 item2)
    {
      // For items a and b the result is ((Prime1 * Prime2) ^ hash(a)) * Prime2 ^ hash(b).
      var hashState = new HashState(0);
      hashState.Update(item1);
      hashState.Update(item2);
      return hashState.FinalGetHashCode();
    }

    public static int GetHashCode<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
    {
      var hashState = new HashState(0);
      hashState.Update(item1);
      hashState.Update(item2);
      hashState.Update(item3);
      return hashState.FinalGetHashCode();
    }

    public static int GetHashCode<T1, T2, T3, T4>(T1 item1, T2 item2, T3 item3, T4 item4)
    {
      var hashState = new HashState(0);
      hashState.Update(item1);
      hashState.Update(item2);
      hashState.Update(item3);
      hashState.Update(item4);
      return hashState.FinalGetHashCode();
    }

    public static int GetHashCode<T1, T2, T3, T4, T5>(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
    {
      var hashState = new HashState(0);
      hashState.Update(item1);
      hashState.Update(item2);
      hashState.Update(item3);
      hashState.Update(item4);
      hashState.Update(item5);
      return hashState.FinalGetHashCode();
    }

    public static int GetHashCode<T1, T2, T3, T4, T5, T6>(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6)
    {
      var hashState = new HashState(0);
      hashState.Update(item1);
      hashState.Update(item2);
      hashState.Update(item3);
      hashState.Update(item4);
      hashState.Update(item5);
      hashState.Update(item6);
      return hashState.FinalGetHashCode();
    }
  }
}
