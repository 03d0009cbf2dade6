/*
 * Adds nothing to SimpleLightningController, so it behaves exactly as its base but is a separate
 * component type.
 */
using UnityEngine;

public class ChainLightningController : SimpleLightningController
{
}
