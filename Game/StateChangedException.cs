/*
 * Thrown to abort a controller's update phase so that it reruns.
 */
using System;
using UnityEngine;

public class StateChangedException : Exception
{
}
