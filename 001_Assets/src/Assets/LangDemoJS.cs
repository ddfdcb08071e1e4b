/*
 * A Unity component with no behaviour; its Main method does nothing.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class LangDemoJS : MonoBehaviour
{
    public LangDemoJS() {}
    public virtual void Main()
    {
    }

}
