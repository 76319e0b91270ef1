using System;

namespace KiloWatt.Runtime.Support
{
	/// <summary>
	/// A piece of work run on a worker thread by the <see cref="ThreadPoolComponent"/>.
	/// </summary>
	public class Task
	{
		/// <summary>
		/// Created by ThreadPoolComponent.AddTask. Function runs on a pool thread and Completion on
		/// the game thread.
		/// </summary>
		internal Task(TaskFunction function, TaskComplete completion)
		{
			Function = function;
			Completion = completion;
		}

		internal TaskFunction Function { get; private set; }
		internal TaskComplete Completion { get; private set; }

		/// <summary>
		/// The exception the work threw, if any.
		/// </summary>
		public Exception Error { get; internal set; }

		/// <summary>
		/// True once the work has run and its completion has been called.
		/// </summary>
		public bool IsComplete { get; internal set; }
	}
}
