/*
 * Declares an empty class with only a parameterless constructor.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class HowitzerRoundController
{
    public HowitzerRoundController()
    {
    }
}
