/*
 * Static helpers for randomness, child removal and time display. Every random helper draws from
 * the one shared System.Random, so results depend on the order of all calls to it. The nested
 * classes are concrete subclasses of generic UnityEvent types, which lets events with string,
 * float, int, vector, color, sprite or quaternion arguments be serialized and wired in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

using System.Collections;
using System;
using System.Collections.Generic;

public class UnityTools
{
	private static System.Random rng = new System.Random();

	[Serializable]
	public class UnityEventString : UnityEvent<string>{}

	[Serializable]
	public class UnityEventFloat: UnityEvent<float>{}

	[Serializable]
	public class UnityEventInt: UnityEvent<int>{}

	[Serializable]
	public class UnityEventVector3: UnityEvent<Vector3>{}

	[Serializable]
	public class UnityEventColor: UnityEvent<Color>{}

	[Serializable]
	public class UnityEventSprite: UnityEvent<Sprite>{}

	[Serializable]
	public class UnityEventQuaternion: UnityEvent<Quaternion>{}

	/// <summary>
	/// The upper bound is exclusive: RandomInt(0, 3) returns 0, 1 or 2.
	/// </summary>
	public static int RandomInt(int min, int max)
	{
		return rng.Next(min, max);
	}

	/// <summary>
	/// Chance is a percentage against a draw of 0 to 99: Roll(30) succeeds on 30 of 100 values, 0
	/// never succeeds and 100 or more always does.
	/// </summary>
	public static bool Roll(int chance)
	{
		return chance > RandomInt(0, 100);
	}

	public static T RandomElement<T>(IEnumerable<T> set)
	{
		var ts = set as T[] ?? set.ToArray();
		// An empty set gives default(T); otherwise the index drawn is in 0 to Length minus 1.
		return !ts.Any() ? default(T) : ts.ElementAt(RandomInt(0, ts.Length));
	}

	public static T RandomEnumValue<T>()
	{
		var v = Enum.GetValues (typeof (T));
		return (T) v.GetValue (rng.Next(v.Length));
	}

	/// <summary>
	/// The result lies from min up to, but not including, max.
	/// </summary>
	public static float RandomFloat(float min = 0, float max = 1)
	{
		return min + (float)rng.NextDouble() * (max - min);
	}

	/// <summary>
	/// Fisher–Yates shuffle on a copy made by ToList, so the source sequence keeps its order.
	/// </summary>
	public static IEnumerable<T> Shuffle<T>(IEnumerable<T> set)
	{
		var list = set.ToList();
		var n = list.Count;
		while (n > 1) {
			n--;
			// k ranges over 0 to n inclusive, so an element may swap with itself, which keeps
			// every permutation equally likely.
			var k = rng.Next(n + 1);
			var value = list [k];
			list [k] = list [n];
			list [n] = value;
		}
		return list;
	}

	public static void RemoveChildren(Transform transform)
	{
		int c = transform.childCount;
		Debug.Log ("Removing children: " + c);
		// Going from the last index down keeps the remaining indices valid while DestroyImmediate
		// removes each child at once.
		for (int i = c - 1; i >= 0; i--) {
			GameObject.DestroyImmediate (transform.GetChild (i).gameObject);
		}
	}

	/// <summary>
	/// Formats seconds as mm:ss with padding to two digits: 125.7 gives 02:05; minutes are not
	/// capped, so 3600 gives 60:00.
	/// </summary>
	public static string MinSec(float time)
	{
        string _m = ((int)(time / 60)).ToString();
        if (_m.Length < 2)
        {
            _m = "0" + _m;
        }

        string _s = ((int)time % 60).ToString();
        if (_s.Length < 2) {
            _s = "0" + _s;
        }

        return string.Format("{0}:{1}", _m, _s);
	}
}
