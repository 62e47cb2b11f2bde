using UnityEngine;

namespace MessageSystem
{
	/*
		Commands are sent from one system to another.
		They are analogous to method calls on a class that exposes an interface.
		Commands do not broadcast to multiple systems.
		An occurance of a command type on a system is one-to-one.

		e.g.
		Loading dialog to GameEnvironment = LoadGame
		Cheat hangar to inventory = GiveCredits
	*/

	// A base command, just a wrapper for a message type.
	public abstract class BaseCommand : BaseMessage
	{
		public BaseCommand(MessageCallback cb = null) : base(cb)
		{}
	}
}
