using UnityEngine;

/// <summary>
/// The exterior faucet's crank.
/// </summary>
public class ManivelaFaucetBehaviour : MonoBehaviour
{
}
