/*
 * Exposes a read-only Transform, Socket, for other code to read.
 */
using UnityEngine;

public interface ISocketHolder
{
    Transform Socket { get; }
}
