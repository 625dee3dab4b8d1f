/*
 * Random helpers on UnityEngine.Random: shuffle a list in place, or pick one array element.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;

public static class Utils
{
    public static List<T> Shuffle<T>(List<T> _list)
    {
        for (int i = _list.Count - 1; i > 0; i--)
        {
            // The integer Range excludes its max, so j runs 0..i.
            int j = Random.Range(0, i + 1);
            T tmp = _list[i];
            _list[i] = _list[j];
            _list[j] = tmp;
        }
        return _list;
    }

    public static T RandomOne<T>(this T[] _array)
    {
        return _array[Random.Range(0, _array.Length)];
    }
}
