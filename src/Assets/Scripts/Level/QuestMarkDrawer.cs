/*
 * Draws screen-space icons over quest objects whose IsQuestionMark equals this drawer's flag, so
 * one drawer can take question marks and another the other kind. Each added object gets an icon, a
 * dictionary entry and a ChangeStateHandler subscription. State changes show or hide the icon, and
 * Remove and OnDestroy undo the subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Level
{
    public class QuestMarkDrawer : MonoBehaviour
    {
        [SerializeField] private GameObject questIcon;
        [SerializeField] private bool _isQuestionMark;

        private Dictionary<QuestObjectComponent, GameObject> existingMarks;

        public void AddToList(QuestObjectComponent questObject)
        {
            if (questObject.IsQuestionMark != _isQuestionMark)
            {
                return;
            }
            // Adding the same object twice makes Dictionary.Add throw.
            GameObject icon = Instantiate(questIcon);
            icon.transform.SetParent(transform, false);
            icon.transform.position = Camera.main.WorldToScreenPoint(questObject.transform.position + questObject.Offset);
            existingMarks.Add(questObject, icon);
            questObject.ChangeStateHandler += OnQuestObjectChangeState;
        }

        public void Remove(QuestObjectComponent questObject)
        {
            if(existingMarks.ContainsKey(questObject))
            {
                Destroy(existingMarks[questObject]);
                existingMarks.Remove(questObject);
            }
            // The handler is unsubscribed even when no icon existed.
            questObject.ChangeStateHandler -= OnQuestObjectChangeState;
        }

        private void OnQuestObjectChangeState(QuestObjectComponent questObject, bool isActive)
        {
            if (_isQuestionMark != questObject.IsQuestionMark)
            {
                return;
            }

            existingMarks[questObject].SetActive(isActive);
            // The icon is placed only when it is shown, so it does not follow an object that moves
            // while active.
            if (isActive)
            {
                existingMarks[questObject].transform.position = Camera.main.WorldToScreenPoint(questObject.transform.position + questObject.Offset);
            }
        }

        private void Awake()
        {
            existingMarks = new Dictionary<QuestObjectComponent, GameObject>();
        }

        private void OnDestroy()
        {
            foreach (var existingMarksValue in existingMarks)
            {
                existingMarksValue.Key.ChangeStateHandler -= OnQuestObjectChangeState;
            }
        }
    }
}
