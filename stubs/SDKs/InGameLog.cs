// Stand-in for the in-game log overlay component (InGameLog): it draws nothing.
using UnityEngine;

public class InGameLog : MonoBehaviour
{
}
