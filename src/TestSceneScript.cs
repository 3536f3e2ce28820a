/*
 * Empty MonoBehaviour: it has no fields or methods, so attaching it changes no behaviour.
 */
using UnityEngine;

public class TestSceneScript : MonoBehaviour
{
}
