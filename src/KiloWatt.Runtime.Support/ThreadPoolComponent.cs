using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;

namespace KiloWatt.Runtime.Support
{
	/// <summary>
	/// Runs tasks on worker threads, and calls each task's completion back on the game's thread
	/// during Update, so completions may touch game state safely.
	/// </summary>
	public class ThreadPoolComponent : GameComponent
	{
		private readonly Queue<Task> finishedTasks = new Queue<Task>();

		public ThreadPoolComponent(Game game) : base(game)
		{
		}

		/// <summary>
		/// Queues work to run on a worker thread; completion (which may be null) is called from
		/// the next Update after the work has finished.
		/// </summary>
		public Task AddTask(TaskFunction function, TaskComplete completion)
		{
			Task task = new Task(function, completion);
			ThreadPool.QueueUserWorkItem(RunTask, task);
			return task;
		}

		private void RunTask(object state)
		{
			Task task = (Task)state;
			try
			{
				// Any exception is kept in Error, so a failing task still reaches its completion.
				task.Function();
			}
			catch (Exception e)
			{
				task.Error = e;
			}
			lock (finishedTasks)
			{
				finishedTasks.Enqueue(task);
			}
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			while (true)
			{
				Task task;
				// Dequeue under the lock but call the completion outside it, so a slow completion
				// does not hold up workers that are finishing.
				lock (finishedTasks)
				{
					if (finishedTasks.Count == 0)
						break;
					task = finishedTasks.Dequeue();
				}
				task.IsComplete = true;
				if (task.Completion != null)
					task.Completion(task, task.Error);
			}
		}
	}
}
