// Stand-in for Boo.Lang, the runtime library of the engine's second script language; not Boo.Lang.
// Only what the game's Boo.Lang scripts call: string concatenation and the base classes of a compiled generator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }

		public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
	}
}

namespace Boo.Lang
{
	/// <summary>A generator: each enumeration runs it again from the start.</summary>
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// The state machine of a generator: MoveNext resumes at _state and each step hands its value on
	/// through Yield.
	/// </summary>
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		protected int _state;

		public T Current { get { return _current; } }

		object IEnumerator.Current { get { return _current; } }

		public abstract bool MoveNext();

		public void Reset() { _state = 0; }

		public void Dispose() { }

		/// <summary>Hands on value and resumes at state on the next MoveNext.</summary>
		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}
	}
}
