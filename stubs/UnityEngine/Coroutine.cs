// Stand-in for UnityEngine.Coroutine: a routine the engine resumes each frame; other coroutines can wait for it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _waitingFor;
		float _resumeTime;
		int _yieldFrame;

		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			_stack.Push(routine);
		}

		/// <summary>Whether what it waits for has come: null, WaitForSeconds and others in the frame's coroutine pass, WaitForEndOfFrame at the frame's end.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (_waitingFor is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (_waitingFor is WaitForSeconds)
				return Time.time >= _resumeTime && Time.frameCount > _yieldFrame;
			if (_waitingFor is Coroutine other)
				return other.finished;
			if (_waitingFor is AsyncOperation operation)
				return operation.isDone;
			return Time.frameCount > _yieldFrame;
		}

		/// <summary>Runs the routine (and the routines it yields) up to the next wait.</summary>
		internal void Advance()
		{
			while (!finished)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0)
						Stop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					_stack.Push(nested);
					continue;
				}
				_waitingFor = current;
				_yieldFrame = Time.frameCount;
				if (current is WaitForSeconds wait)
					_resumeTime = Time.time + wait.seconds;
				return;
			}
		}

		internal void Stop()
		{
			finished = true;
			_stack.Clear();
		}
	}
}
