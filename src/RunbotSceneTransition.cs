/*
 * Declares a component with no fields or methods, so adding it to an object does nothing.
 */
using UnityEngine;

public class RunbotSceneTransition : MonoBehaviour
{
}
