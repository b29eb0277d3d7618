/*
 * Animates one pooled floating label that shows a signed resource amount with a TextMeshPro sprite
 * tag. Both public Show overloads pass the resource name and amount to a private Show. That method
 * starts the label at double scale, shrinks it to normal while moving it down for the minus color
 * or up otherwise, and returns the object to PrefabsCache when the DOTween sequence completes. A
 * negative amount switches to the minus style and is shown as its absolute value. A gain is
 * doubled while the assigned BonusButton reports an active bonus.
 */
using DG.Tweening;
using Level.Bonuses;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

namespace Level
{
    public class ResourceValueDrawerItem : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        /// <summary>
        /// Vertical travel in world units over the animation, downward for losses and upward
        /// otherwise.
        /// </summary>
        public float MoveDelta;
        /// <summary>
        /// When set, the text color comes from the red or green field and the markup carries no
        /// color tag.
        /// </summary>
        public bool useOverColor = false;
        public Color red;
        public Color green;
        private BonusButton _bonusButton;

        public BonusButton bonusButton
        {
            set => _bonusButton = value;
            get => _bonusButton;
        }

        void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        public void Show(ResourceValue resourceValue, string color, float animationDuration)
        {
            Show(resourceValue.Resource.name, resourceValue.Count, color, animationDuration);
        }

        public void Show(TaskCost taskCost, string color, float animationDuration)
        {
            Show(taskCost.Resource.name, taskCost.ResourceCount, color, animationDuration);
        }

        private void Show(string resourceName, float resourceCount, string color, float animationDuration)
        {
            transform.localScale = Vector3.one * 2;
            // Example: a cost of -5 passed with "228F22" is turned into the minus style and shows
            // 5.
            if(resourceCount < 0)
            {
                color = "CC392A";
                resourceCount = Mathf.Abs(resourceCount);
            }
            Sequence sequence = DOTween.Sequence();
            // The item goes back to the pool when the sequence completes, so it must not be
            // touched after that.
            sequence.onComplete += OnHidden;
            sequence.Append(transform.DOScale(1, animationDuration));
            string symbol;
            switch (color)
            {
                case "CC392A":
                    symbol = "-";
                    if (useOverColor)
                    {
                        _text.color = red;
                    }
                    sequence.Join(transform.DOMoveY(transform.position.y - MoveDelta, animationDuration));
                    break;
                case "228F22":
                    symbol = "+";
                    if (useOverColor)
                    {
                        _text.color = green;
                    }
                    sequence.Join(transform.DOMoveY(transform.position.y + MoveDelta, animationDuration));
                    break;
                // Any other color string gets no sign and keeps its current text color, but still
                // rises.
                default:
                    symbol = "";
                    sequence.Join(transform.DOMoveY(transform.position.y + MoveDelta, animationDuration));
                    break;
            }

            // Only plus amounts are doubled, and only in the displayed text; for example, +3 with
            // an active bonus shows +6. This requires bonusButton to be assigned, which
            // ResourceValueDrawer does before calling Show.
            if (_bonusButton.BonusActive && symbol == "+")
            {
                resourceCount *= 2;
            }

            // The sprite tag refers to a sprite by the resource asset's name.
            _text.text = $"<color=#{color}>{symbol}<sprite=\"{resourceName}\" index=0>{resourceCount}</color>";
            if (useOverColor)
            {
                // Replaces the tagged text, so the vertex color set above shows instead.
                _text.text = $"{symbol}<sprite=\"{resourceName}\" index=0>{resourceCount}";
            }
            sequence.Play();
        }

        private void OnHidden()
        {
            // The null-conditional tolerates a missing cache singleton.
            SceneSingleton<PrefabsCache>.Instance?.FreeCachedInstance(GetComponent<CachablePrefab>());
        }
    }
}
