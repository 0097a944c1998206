/*
 * Looks up a GameObject's 2D rigidbody, sprite renderer, box collider and circle collider once,
 * when constructed, and keeps them in public fields so callers can read them without calling
 * GetComponent again.
 */
using UnityEngine;

namespace GameHelper
{
    public class QuickReference2D
    {
        public Rigidbody2D rigidBody;
        public SpriteRenderer spriteRenderer;
        public BoxCollider2D boxCollider;
        public CircleCollider2D circleCollider;
        public QuickReference2D(GameObject o)
        {
            Init(o);
        }
        private void Init(GameObject gameObject)
        {
            rigidBody = SetIfPossible<Rigidbody2D>(gameObject);
            spriteRenderer = SetIfPossible<SpriteRenderer>(gameObject);
            boxCollider = SetIfPossible<BoxCollider2D>(gameObject);
            circleCollider = SetIfPossible<CircleCollider2D>(gameObject);
        }

        /// <summary>
        /// Returns the found component, or default(T), which is null for these component types,
        /// when the object has none.
        /// </summary>
        private T SetIfPossible<T>(GameObject o)
        {
            if (o.GetComponent<T>() != null)
                return o.GetComponent<T>();
            else
                return default(T);
        }
    }

}
