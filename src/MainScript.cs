/*
 * The main menu scene's script, held by GameData.main; it has no behaviour of its own.
 */
using UnityEngine;

public class MainScript : MonoBehaviour
{
}
