/*
 * A pulsing full-screen overlay that uses the base pulse behavior unchanged.
 */
using UnityEngine;

public class FatalInjuryScreenScript : AbstractScreenPulseScript {
}
