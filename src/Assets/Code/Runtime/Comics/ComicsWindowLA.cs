/*
 * Shows a story comic over the map and pages through its localized captions. Start picks the first
 * comic that has not been seen and whose gating level is complete, and ShowComic opens it.
 * ShowComic hides the map, instantiates the comic prefab into a slot and marks the comic as seen
 * in the active profile. Back and Next move through the captions, keeping the page counter and the
 * Back/Next/Close buttons in step. Hide brings the map back and destroys the comic instance.
 */
using System;
using Profile;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class ComicsWindowLA : Window
{
    [SerializeField] private GameObject mapCanvas;
    [SerializeField] private GameObject map;
    [SerializeField] private Transform comicSlot;
    [SerializeField] private TextMeshProUGUI textField;
    [SerializeField] private TextMeshProUGUI counter;
    [SerializeField] private Button backButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private int[] levelNList;
    [SerializeField] private Transform[] comics;
    [SerializeField] private string[] textKeys0;
    [SerializeField] private string[] textKeys1;
    [SerializeField] private string[] textKeys2;
    [SerializeField] private string[] textKeys3;
    [SerializeField] private string[] textKeys4;
    [SerializeField] private string[] textKeys5;
    [SerializeField] private string[] textKeys6;
    [SerializeField] private string[] textKeys7;
    /// <summary>
    /// Built in OnEnable from the eight serialized arrays and indexed by comic number, so ShowComic
    /// needs OnEnable to have run and a number in 0..7 that is also valid for comics.
    /// </summary>
    private string[][] _textKeys;
    private Transform _comic;
    private int _textNumber;
    private int _comicNumber;
    private Animator _animator;

    private void OnEnable()
    {
        base.OnEnable();
        _textKeys = new[]
        {
            textKeys0,
            textKeys1,
            textKeys2,
            textKeys3,
            textKeys4,
            textKeys5,
            textKeys6,
            textKeys7
        };
    }

    private void Start()
    {
        var profile = ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>();
        for (var i = 0; i < levelNList.Length; i++)
        {
            // A saved "Comic {i}" above zero means the comic was already shown, because ShowComic
            // stores 1.
            if (profile.GetPersistentResourceCount($"Comic {i}") > float.Epsilon)
                continue;
            // A levelNList entry of 0 means the comic has no gating level. With levelNList = {0,
            // 5}, comic 0 shows on the first visit and comic 1 waits until "Level 5" is complete.
            if (levelNList[i] != 0 &&
                !profile.GetLevelResult($"Level {levelNList[i]}").Complete)
                continue;
            ShowComic(i);
            // At most one comic opens per Start.
            return;
        }
    }

    public void ShowComic(int number)
    {
        backButton.interactable = false;
        // For a single-caption comic the reader can close it at once. Otherwise Close stays
        // disabled until Next reaches the last caption.
        if (_textKeys[number].Length > 1)
        {
            nextButton.interactable = true;
            closeButton.interactable = false;
        }
        else
        {
            nextButton.interactable = false;
            closeButton.interactable = true;
        }

        _textNumber = 0;
        mapCanvas.SetActive(false);
        map.SetActive(false);
        _comicNumber = number;
        _comic = Instantiate(comics[number], comicSlot);
        _animator = _comic.GetComponentInChildren<Animator>();
        SetText();
        counter.text = $"1/{_textKeys[_comicNumber].Length}";
        Show();
        // The comic is marked seen as soon as it opens, so closing early still counts it as shown.
        ProfileManager.Instance.GetActiveProfile<LostArtifactsPlayerProfile>()
            .SavePersistentResourceCount($"Comic {number}", 1);
    }

    public void Hide()
    {
        mapCanvas.SetActive(true);
        map.SetActive(true);
        Destroy(_comic.gameObject);
        Close();
    }

    public void Back()
    {
        // On the first caption Back does nothing.
        if (_textNumber == 0)
            return;
        nextButton.interactable = true;
        closeButton.interactable = false;
        _textNumber--;
        SetText();
        if (_textNumber == 0)
        {
            backButton.interactable = false;
            // Going back to the first caption replays the comic's "Moving" animation from its
            // start.
            _animator.Play("Moving", -1, 0); 
        }

        // The counter is 1-based. With _textNumber 2 of 4 keys it reads "3/4".
        counter.text = $"{_textNumber + 1}/{_textKeys[_comicNumber].Length}";
    }

    public void Next()
    {
        // Next does nothing on the last caption. Reaching that caption swaps Next for Close.
        if (_textNumber == _textKeys[_comicNumber].Length - 1)
            return;
        backButton.interactable = true;
        _textNumber++;
        SetText();
        if (_textNumber == _textKeys[_comicNumber].Length - 1)
        {
            nextButton.interactable = false;
            closeButton.interactable = true;
        }

        counter.text = $"{_textNumber + 1}/{_textKeys[_comicNumber].Length}";
    }

    private void OnDestroy()
    {
    }

    private void SetText()
    {
        textField.text = LocalizationManager.Instance.GetString(_textKeys[_comicNumber][_textNumber]);
    }
}
