using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// The one T of the scene: the scene's own object, or one made on a new GameObject when the scene has none.
    /// Init runs once; the instance goes with its scene.
    /// </summary>
    public abstract class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
    {
        private static T _instance;

        private bool _inited;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                    _instance.InitOnce();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = (T)this;
            }
            if (_instance == this)
            {
                InitOnce();
            }
        }

        private void InitOnce()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;
            OnInstanceCreated();
            Init();
        }

        protected virtual void OnInstanceCreated()
        {
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
