/*
 * Declares closed, serializable UnityEvent subclasses for the argument types used across the game.
 * Unity does not serialize open generic UnityEvent fields, so these subclasses are what let such
 * events be declared as fields and shown in the inspector. Each class fixes the argument types and
 * order that its listeners must accept, e.g. int before the scoring data.
 */
using UnityEngine;

[System.Serializable]
public class ActionScoringUnityEvent : UnityEngine.Events.UnityEvent<ScoringModel.ActionScoringData> { }

[System.Serializable]
public class BoolUnityEvent : UnityEngine.Events.UnityEvent<bool> { }

[System.Serializable]
public class DeathUnityEvent : UnityEngine.Events.UnityEvent<ReviveMenu.DeathType> { }

[System.Serializable]
public class FloatUnityEvent : UnityEngine.Events.UnityEvent<float> { }

[System.Serializable]
public class GameObjectUnityEvent : UnityEngine.Events.UnityEvent<GameObject> { }

[System.Serializable]
public class IntActionScoringUnityEvent : UnityEngine.Events.UnityEvent<int, ScoringModel.ActionScoringData> { }

[System.Serializable]
public class IntStringUnityEvent : UnityEngine.Events.UnityEvent<int, string> { }

[System.Serializable]
public class IntUnityEvent : UnityEngine.Events.UnityEvent<int> { }

[System.Serializable]
public class IntVector3UnityEvent : UnityEngine.Events.UnityEvent<int, Vector3> { }

[System.Serializable]
public class PoolableObjectTypeUnityEvent : UnityEngine.Events.UnityEvent<PoolableObject.Types> { }

[System.Serializable]
public class ScoreUpdateUnityEvent : UnityEngine.Events.UnityEvent<ScoringModel.ScoreUpdate> { }
