/*
 * Has no behaviour: its only method, Main, is empty.
 */
using UnityEngine;

[System.Serializable]
public class InvincableDeath : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
