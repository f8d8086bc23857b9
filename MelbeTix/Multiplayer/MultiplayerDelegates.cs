/*
 * Callback shapes the multiplayer code raises for lobby and player changes, kicks with their
 * reason, bare notifications, errors with their cause and custom events.
 */
using System;

namespace MelbeTix.Multiplayer
{
	public delegate void MuseLobbyEvent(MuseLobby lobby);
	public delegate void MusePlayerEvent(MusePlayer player);
	public delegate void MusePlayerKickEvent(MusePlayer player, MusePlayer.KickReason reason);
	public delegate void VoidFunction();
	public delegate void ErrorEvent(string msg, Exception cause);
	public delegate void MuseEventFunction(MelbeTix.Multiplayer.Events.MuseEvent evt);
}
