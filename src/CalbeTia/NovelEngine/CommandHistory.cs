/*
 * Keeps a last-in, first-out log of command lines, each stored as the script line number followed
 * by the command's fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace CalbeTia.NovelEngine
{
	/// <summary>
	/// CommandHistory
	/// </summary>
	public class CommandHistory
	{
		protected Stack<string[]> entries = new Stack<string[]>();

		public CommandHistory()
		{
		}

		public void Push(int line, string[] command)
		{
			string[] entry = new string[command.Length + 1];

			entry[0] = line.ToString();
			Array.Copy(command, 0, entry, 1, command.Length);

			entries.Push(entry);
		}

		public string[] Pop()
		{
			// Pop and Peek throw InvalidOperationException when the stack is empty.
			return entries.Pop();
		}

		public string[] Peek()
		{
			return entries.Peek();
		}

		public Array ToArray()
		{
			return entries.ToArray();
		}

		public void Dump()
		{
			// ToArray lists the newest entry first, and building a stack from it reverses that
			// order. The dump therefore prints oldest first: pushing A then B prints A, B.
			Stack<string[]> stack = new Stack<string[]>(entries.ToArray());

			Debug.Log("dump command history stack");

			foreach(string[] com in stack)
			{
				Debug.Log("  " + string.Join(" ", com));
			}
		}
	}
}
