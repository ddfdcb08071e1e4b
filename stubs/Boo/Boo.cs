// Stand-in for the Boo and UnityScript runtimes that Unity shipped for UnityScript code: ICallable, Hash,
// RuntimeServices (Boo's dynamic operators), UnityScript.Lang.Array.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}

	[Serializable]
	public class Hash : Hashtable
	{
		public Hash() { }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Wraps a delegate so that it can be called as an ICallable; equal delegates give equal wrappers.</summary>
		sealed class DelegateCallable : Boo.Lang.ICallable
		{
			internal readonly Delegate target;
			internal DelegateCallable(Delegate target) { this.target = target; }
			public object Call(object[] args)
			{
				var ps = target.Method.GetParameters();
				try { return target.DynamicInvoke(ps.Length == 0 ? new object[0] : args); }
				catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			}
			public override bool Equals(object o) => o is DelegateCallable d && Equals(d.target, target);
			public override int GetHashCode() => target.GetHashCode();
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType == typeof(Boo.Lang.ICallable) && value is Delegate d) return new DelegateCallable(d);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType)) return Convert.ChangeType(value, toType);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static bool EqualityOperator(object a, object b)
		{
			if (a is UnityEngine.Object ua) return b == null ? ua == null : b is UnityEngine.Object ub && ua == ub;
			if (b is UnityEngine.Object ub2) return a == null ? ub2 == null : false;
			if (a == null || b == null) return a == null && b == null;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			return a.Equals(b);
		}

		static bool IsNumber(object o) => o is int || o is long || o is float || o is double || o is short || o is byte || o is decimal || o is uint;

		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool b) return b;
			if (o is UnityEngine.Object u) return u;
			if (IsNumber(o)) return Convert.ToDouble(o) != 0;
			if (o is string s) return s.Length > 0;
			return true;
		}
	}
}

namespace UnityScript.Lang
{
	/// <summary>
	/// Only an indexer, a read-only length and Add are given here, whereas UnityScript's Array also
	/// has Push, Pop, Join and other JavaScript-style members, and its length can be set.
	/// </summary>
	[Serializable]
	public class Array : CollectionBase
	{
		public Array() { }
		public object this[int index] { get => InnerList[index]; set => InnerList[index] = value; }
		public int length => Count;
		public void Add(object o) => InnerList.Add(o);
	}
}
