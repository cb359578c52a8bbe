/*
 * An empty MonoBehaviour component declaring no fields or behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleEventSystem : MonoBehaviour{
}
