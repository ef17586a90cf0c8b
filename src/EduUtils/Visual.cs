using UnityEngine;
using EduUtils.Common;

namespace EduUtils.Visual
{
    /// <summary>The scene's camera: add it to the object that holds the Camera.</summary>
    public class EDUCam : MonoBehaviour
    {
        public static EDUCam Instance { get; private set; }

        public Camera attachedCamera;

        void Awake()
        {
            Instance = this;
            attachedCamera = GetComponent<Camera>();
        }
    }

    public class ParticleSystemEvent : MonoBehaviour
    {
        public event System.Action<ParticleSystemEvent> ParticleSystemDone;

        protected void RaiseDone()
        {
            if (ParticleSystemDone != null) ParticleSystemDone(this);
        }
    }

    /// <summary>Destroys its object once the ParticleSystem on that object has finished.</summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        void Update()
        {
            if (GetComponent<ParticleSystem>().IsAlive()) return;
            RaiseDone();
            Destroy(gameObject);
        }
    }

    [System.Serializable]
    public class MultiDimensionalSpriteArray : MultiDimensionalArray<ObjectSequence>
    {
        public MultiDimensionalSpriteArray(int size) : base(size)
        {
        }
    }
}
