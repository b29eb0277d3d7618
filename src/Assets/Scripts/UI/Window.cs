/*
 * Pops up windows with a DOTween scale animation and keeps them in a shared static stack. Show
 * pushes the current window, scales it out without popping, and makes this one current. Close
 * scales this window out, then shows the window popped from the stack. _content, the first child
 * of _window, is cached in OnEnable and must be set before either animation runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Window : MonoBehaviour
{
    [SerializeField]
    protected GameObject _window;
    private Transform _content;
    private bool _animationComplete;

    protected static Stack<Window> _windowsStack;
    public static Window CurrentWindow;

    protected void OnEnable()
    {
        _content = _window.transform.GetChild(0);
    }

    protected static void Reload()
    {
        // Clears the shared current window and stack without animating anything.
        CurrentWindow = null;
        _windowsStack?.Clear();
    }

    public virtual void Show()
    {
        // if another window is active, hide it
        if (CurrentWindow != null)
        {
            if (_windowsStack == null)
            {
                _windowsStack = new Stack<Window>();
            }
            _windowsStack.Push(CurrentWindow);
            CurrentWindow.AnimatedHide(false);
        }

        // now this window is active
        CurrentWindow = this;
        AnimatedShow();
    }

    private void OnDestroy()
    {
        // Destroying any window empties the whole shared stack and clears CurrentWindow, not only
        // this window's entries.
        if (_windowsStack != null)
        {
            _windowsStack.Clear();
        }
        CurrentWindow = null;
    }

    public virtual void Close()
    {
        AnimatedHide(true);
    }

    private void AnimatedShow()
    {
        _animationComplete = false;
        _window.SetActive(true);
        var sequence = DOTween.Sequence();
        // Content starts at scale zero and grows to 1 over 0.1 seconds; _animationComplete becomes
        // true only in the closing callback.
        _content.localScale = Vector3.zero;
        sequence.Append(_content.DOScale(1f, 0.1f));
        sequence.AppendCallback(() => _animationComplete = true);
        sequence.Play();
    }

    protected void FakeAnimatedShow()
    {
        // Shows the window without a tween; the content keeps whatever scale it had.
        _window.SetActive(true);
        _animationComplete = true;
    }

    public void AnimatedHide(bool nextFromStack)
    {
        // hide default image for window transition
        var image = _window.GetComponent<Image>();
        Color color = new();
        if (image != null)
        {
            color = image.color;
            image.color = Color.clear;
        }

        var sequence = DOTween.Sequence();
        sequence.Append(_content.DOScale(0f, 0.1f));
        sequence.AppendCallback(() =>
        {
            if (image != null)
            {
                image.color = color;
            }
            _window.SetActive(false);
            // With nextFromStack false, as called from Show, the stack is left alone because the
            // caller has already pushed this window and become current itself.
            if (nextFromStack)
            {
                CurrentWindow = null;
                if (_windowsStack != null && _windowsStack.Count > 0)
                {
                    CurrentWindow = _windowsStack.Pop();
                    CurrentWindow.AnimatedShow();
                }
            }
        });
        sequence.Play();
    }
}
