/*
 * Base for adventure commands, which report completion through the onEnded callback.
 */
using System;

public abstract class AdventureCommand {
	public abstract void DoCommand(Action onEnded);
}
