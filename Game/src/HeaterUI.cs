/*
 * Binds the room panel to the heater by returning it as the target room.
 */
using UnityEngine;

public class HeaterUI : RoomUI
{
	override protected Room GetTargetRoom ()
	{
		return heater;
	}
}
