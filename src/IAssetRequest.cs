/*
 * A pollable asset load: done flag, resulting Object and progress value.
 */
using UnityEngine;

public interface IAssetRequest
{
    bool IsDone { get; }
    Object Asset { get; }
    float Progress { get; }
}
