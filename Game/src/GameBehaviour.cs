/*
 * Base class giving game scripts static access to the single instance of each main system, each
 * set in that system's own Awake. It also holds the shared lists of crewmen and rooms.
 */
using System.Collections.Generic;
using JamSuite;
using UnityEngine;

public class GameBehaviour : MonoBehaviour
{
	protected static Cabins cabins;
	protected static Caboose caboose;
	protected static Game game;
	protected static Heater heater;
	protected static Medbay medbay;
	protected static Pause pause;
	protected static Ship ship;
	protected static UIMediator ui;

	protected static List<Crewman> crew = new List<Crewman>();
	protected static List<Room> rooms = new List<Room>();
}
