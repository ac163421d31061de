using UnityEngine;

/// <summary>
/// Implemented by spawnable elements that place themselves from their spawn point instead of
/// being put on it by the brick factory.
/// </summary>
public interface IElementPositioning
{
    void PositionElement(Transform spawnPoint);
}
