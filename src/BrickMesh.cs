    /*
     * Finds the smallest vertical offset from this object to any object tagged "Brick", and
     * exposes it through a static instance that Awake assigns.
     */
    using UnityEngine;

    public class BrickMesh : MonoBehaviour
    {
        private static BrickMesh instance;
        /// <summary>
        /// Holds whichever BrickMesh ran Awake most recently, and is null before any has run.
        /// </summary>
        public static BrickMesh Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        public float GetNearestDistance()
        {
            GameObject[] bricksArray = GameObject.FindGameObjectsWithTag("Brick");
            // With no bricks in the scene, the method returns 0.
            if (bricksArray.Length == 0)
            {
                return 0;
            }
            Transform[] bricks = new Transform[bricksArray.Length];

            for (int i = 0; i < bricksArray.Length; i++)
            {
                bricks[i] = bricksArray[i].transform;
            }

            float dis = 0f;
            float nearest = 0f;
            for (int i = 0; i < bricks.Length; i++)
            {
                // This is positive for bricks above this object and negative for bricks below it.
                dis = bricks[i].position.y - transform.position.y;
                // The first brick seeds the minimum, so the starting value of 0 never wins by
                // default. For example, with this object at y 1 and bricks at y 5 and 3, the
                // offsets are 4 and 2, and the method returns 2.
                if (i == 0)
                {
                    nearest = dis;
                }
                if (dis < nearest)
                {
                    nearest = dis;
                }
            }
            return nearest;
        }

    }
