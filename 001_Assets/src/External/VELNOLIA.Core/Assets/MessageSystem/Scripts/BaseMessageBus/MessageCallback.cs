/*
 * Delegate for a handler that gets a message as plain EventArgs.
 */
using System;

namespace MessageSystem
{
	public delegate void MessageCallback(EventArgs e);
}
