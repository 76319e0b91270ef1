/*
 * Declares delegates for a task body and for a completion callback that receives the task and an
 * exception.
 */
using System;

namespace KiloWatt.Runtime.Support
{
	public delegate void TaskFunction();
	public delegate void TaskComplete(Task task, Exception error);
}
