// Stand-in for Unity's Physics2D: the circle query the game uses and the trigger pass. Once per
// fixed step (run by the first collider or body the frame loop reaches), pending MovePositions are
// applied, then every pair of live colliders that overlap, where at least one side has a
// Rigidbody2D (on its object or a parent, not the same body), is a contact. A contact involving a
// trigger sends OnTriggerEnter2D when it begins and OnTriggerExit2D when it ends (also when a
// collider is disabled, its object deactivated or destroyed, unless callbacksOnDisable is off), with
// the other Collider2D, to the collider's object and to its body's object. Shapes overlap by their
// boxes in x and y (circles exactly). Layers meet unless the host's layer collision matrix
// (IgnoreLayerCollision) keeps a pair apart; the circle query goes by its layer mask alone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        class Contact { public Collider2D a, b; public bool trigger; }

        static Dictionary<(int, int), Contact> s_contacts = new Dictionary<(int, int), Contact>();
        static float s_lastStep = -1f;

        // --- queries -------------------------------------------------------------------------

        /// <summary>Every live collider on a layer of the mask that reaches the circle (triggers
        /// included, as with Unity's default queriesHitTriggers).</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in Collider2D.Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.OverlapsCircle(point, radius)) hits.Add(c);
            }
            return hits.ToArray();
        }

        // --- the step ------------------------------------------------------------------------

        static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        internal static bool InContact(Collider2D a, Collider2D b) { return s_contacts.ContainsKey(Key(a, b)); }

        static bool s_callbacksOnDisable = true;

        /// <summary>Whether a contact that ends because a collider is disabled (or its object
        /// deactivated or destroyed) sends OnTriggerExit2D; when off, it ends silently. A project
        /// physics setting, true by default as in Unity.</summary>
        public static bool callbacksOnDisable
        {
            get { return s_callbacksOnDisable; }
            set { s_callbacksOnDisable = value; }
        }

        /// <summary>Runs the physics pass once per fixed step, whichever engine component asks first.</summary>
        internal static void StepIfDue()
        {
            if (Time.fixedTime == s_lastStep) return;
            s_lastStep = Time.fixedTime;
            Step();
        }

        /// <summary>Not a Unity API: forgets contacts and step bookkeeping (Host.Reset).</summary>
        internal static void ResetAll()
        {
            s_contacts = new Dictionary<(int, int), Contact>();
            s_lastStep = -1f;
            s_ignoredLayers.Clear();
            s_callbacksOnDisable = true;
        }

        static readonly HashSet<(int, int)> s_ignoredLayers = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix of the project's physics settings.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore) s_ignoredLayers.Add(key); else s_ignoredLayers.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return s_ignoredLayers.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
        }

        static void Step()
        {
            Rigidbody2D.ApplyMoves();

            List<Collider2D> live = Collider2D.Live();
            int n = live.Count;
            Bounds[] box = new Bounds[n];
            Rigidbody2D[] body = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                box[i] = live[i].WorldBounds();
                body[i] = live[i].attachedRigidbody;
            }

            var now = new Dictionary<(int, int), Contact>();
            var began = new List<Contact>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (body[i] == null && body[j] == null) continue;
                    if (ReferenceEquals(body[i], body[j])) continue;
                    if (GetIgnoreLayerCollision(live[i].gameObject.layer, live[j].gameObject.layer)) continue;
                    if (!Collider2D.Overlap(live[i], box[i], live[j], box[j])) continue;
                    var key = Key(live[i], live[j]);
                    Contact c;
                    if (!s_contacts.TryGetValue(key, out c))
                    {
                        c = new Contact { a = live[i], b = live[j], trigger = live[i].isTrigger || live[j].isTrigger };
                        began.Add(c);
                    }
                    now[key] = c;
                }
            }

            var ended = new List<Contact>();
            foreach (var pair in s_contacts)
                if (!now.ContainsKey(pair.Key)) ended.Add(pair.Value);
            s_contacts = now;

            foreach (Contact c in ended)
            {
                if (!c.trigger) continue;
                if (!s_callbacksOnDisable && !(c.a.IsLive && c.b.IsLive)) continue;
                Send(c.a, c.b, "OnTriggerExit2D");
                Send(c.b, c.a, "OnTriggerExit2D");
            }
            foreach (Contact c in began)
            {
                if (!c.trigger) continue;
                Send(c.a, c.b, "OnTriggerEnter2D");
                Send(c.b, c.a, "OnTriggerEnter2D");
            }
        }

        /// <summary>Sends the message about `other` to self's object and to self's body's object.</summary>
        static void Send(Collider2D self, Collider2D other, string message)
        {
            GameObject go = self.m_gameObject;
            if (go == null || self.m_destroyed || !go.activeInHierarchy) return;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
