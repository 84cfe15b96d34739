/*
 * Registers a vector line with VectorManager for this object's transform and draws it once in
 * Setup. On destroy it unregisters the line by object number and destroys it.
 */
using UnityEngine;
using Vectrosity;

[AddComponentMenu("Vectrosity/VisibilityControlAlways")]
public class VisibilityControlAlways : MonoBehaviour
{
    RefInt m_objectNumber;
    VectorLine m_vectorLine;
    bool m_destroyed;

    public RefInt objectNumber { get { return m_objectNumber; } }

    public void Setup(VectorLine line)
    {
        VectorManager.VisibilitySetup(transform, line, out m_objectNumber);
        VectorManager.DrawArrayLine2(m_objectNumber.i);
        m_vectorLine = line;
    }

    void OnDestroy()
    {
        // The flag makes the teardown run at most once.
        if (m_destroyed)
            return;

        m_destroyed = true;
        VectorManager.VisibilityRemove(m_objectNumber.i);
        VectorLine.Destroy(ref m_vectorLine);
    }
}
