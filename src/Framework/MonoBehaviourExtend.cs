using UnityEngine;

/// <summary>
/// Base of the list rows that hide MonoBehaviour members of their own (PartyFrame).
/// </summary>
public class MonoBehaviourExtend : MonoBehaviour
{
}
