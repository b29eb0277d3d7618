/*
 * Window for browsing PNG images from the Wallpapers folder under streaming assets and copying the
 * current one to a documents folder. Awake lists the files and starts a coroutine that loads each
 * into the sprite slot with the same index, so names and sprites stay aligned. Scroll moves the
 * index with wraparound, and ShowCurrent puts that sprite into the image. Saving first shows a
 * confirmation window with the computed folder; the overload that takes a path creates the folder
 * and copies the file.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Main
{
    public class Wallpapers : Window
    {
        [SerializeField] private Image _image;
        [SerializeField] private WallpaperConfirmation _confirmationWindow;
        private string[] _wallpapersNames;
        private Sprite[] _wallpapers;
        private int _currentIndex;
        void Awake()
        {
            string imagesPath = Path.Combine(Application.streamingAssetsPath, "Wallpapers");
            // Matches any name ending in png in any letter case, for example a.PNG.
            _wallpapersNames = Directory.GetFiles(imagesPath, "*.*").Where((string file) => file.ToLower().EndsWith("png")).ToArray();
            _wallpapers = new Sprite[_wallpapersNames.Length];
            StartCoroutine(LoadImages());
        }

        IEnumerator LoadImages()
        {
            for (int counter = 0; counter < _wallpapersNames.Length; counter++)
            {
                string fileName = _wallpapersNames[counter];
                WWW localFile = new WWW("file://" + fileName);
                yield return localFile;
                // The 1x1 size is only a starting size; LoadImageIntoTexture resizes the texture
                // to the image's dimensions.
                Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                localFile.LoadImageIntoTexture(texture);
                localFile.Dispose();
                // The Vector2.zero pivot places the sprite's origin at its bottom-left corner.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                _wallpapers[counter] = sprite;
                SceneSingleton<EventManager>.Instance
                    .DispatchEvent(new LocalizationEvent(LocalizationEventType.Changed));
            }
        }

        public override void Show()
        {
            base.Show();
            // If loading has not reached the current index yet, its slot is still null and null is
            // what gets assigned.
            ShowCurrent();
        }

        /// <summary>
        /// With 5 images, stepping -1 from index 0 gives 4 and +1 from 4 gives 0. Any overshoot
        /// snaps to the opposite end, not by the remainder.
        /// </summary>
        public void Scroll(int direction)
        {
            _currentIndex += direction;
            if (_currentIndex < 0)
            {
                _currentIndex = _wallpapersNames.Length - 1;
            }
            else if (_currentIndex > _wallpapersNames.Length - 1)
            {
                _currentIndex = 0;
            }

            ShowCurrent();
        }

        public void SaveWallpaper()
        {
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // On macOS, the Documents subfolder is added to the Personal folder path; other
            // platforms use that path as is.
            if (Application.platform == RuntimePlatform.OSXPlayer || 
                Application.platform == RuntimePlatform.OSXEditor)
            {
                documentsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
            }

            // Colons are removed from the product name because some file systems do not allow them
            // in folder names.
            documentsPath = Path.Combine(documentsPath, Application.productName.Replace(":", ""));
            _confirmationWindow.Show(documentsPath);
        }

        public void SaveWallpaper(string documentsPath)
        {
            if (!Directory.Exists(documentsPath))
            {
                Directory.CreateDirectory(documentsPath);
            }

            // Overwrites any existing file with the same name in the target folder.
            File.Copy(_wallpapersNames[_currentIndex], Path.Combine(documentsPath, Path.GetFileName(_wallpapersNames[_currentIndex])), true);
        }

        void ShowCurrent()
        {
            _image.preserveAspect = true;
            _image.sprite = _wallpapers[_currentIndex];
        }
    }
}
