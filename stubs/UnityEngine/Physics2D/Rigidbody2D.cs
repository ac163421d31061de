// Stand-in for Unity's Rigidbody2D. Bodies here are moved by the game itself (no gravity or
// velocity is integrated: the hero, enemies and arrows all place themselves); a body makes its
// colliders and those of its children take part in trigger contacts, and MovePosition places it
// at the next physics step, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component, IEngineUpdate
    {
        static readonly List<Rigidbody2D> s_all = new List<Rigidbody2D>();

        [System.NonSerialized] bool m_hasTarget;
        [System.NonSerialized] Vector2 m_target;

        public Rigidbody2D() { s_all.Add(this); }

        /// <summary>The body's position: its transform's, in x and y.</summary>
        public Vector2 position
        {
            get { return transform.position; }
            set { m_hasTarget = false; Place(value); }
        }

        /// <summary>Moves the body to the position during the next physics step.</summary>
        public void MovePosition(Vector2 position)
        {
            m_target = position;
            m_hasTarget = true;
        }

        void Place(Vector2 p)
        {
            Vector3 old = transform.position;
            transform.position = new Vector3(p.x, p.y, old.z);
        }

        /// <summary>Applies the pending MovePosition of every live body (start of a physics step).</summary>
        internal static void ApplyMoves()
        {
            s_all.RemoveAll(b => b.m_destroyed);
            foreach (Rigidbody2D b in s_all.ToArray())
            {
                if (!b.m_hasTarget || b.m_destroyed || !b.gameObject.activeInHierarchy) continue;
                b.m_hasTarget = false;
                b.Place(b.m_target);
            }
        }

        void IEngineUpdate.EngineFixedUpdate() { Physics2D.StepIfDue(); }
        void IEngineUpdate.EngineUpdate() { }
    }
}
