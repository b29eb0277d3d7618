using UnityEngine;

namespace Belmera.Utils.Singleton
{
    /// <summary>
    /// A SceneSingleton that is kept across scenes.
    /// </summary>
    public abstract class ApplicationSingleton<T> : SceneSingleton<T> where T : ApplicationSingleton<T>
    {
        protected override void OnInstanceCreated()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
