/*
 * Slides a UI RectTransform between startPos and endPos in anchored coordinates, so that only one
 * panel is open at a time. The static HidingHander links all live instances. A panel starting to
 * open invokes it with itself, and every other panel reverses. HideAll invokes it with null, so
 * every panel reverses. dir tracks the state, which lets Forward toggle between opening and
 * closing.
 */
using Profile;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belmera.Game.LevelObject.Components.Producer;

public class UIMove : MonoBehaviour
{
	/// <summary>
	/// Forward and Revers mark a slide in progress; Open and Close are the resting ends.
	/// </summary>
	private enum Direction
	{
		Forward,
		Revers,
		Open,
		Close
	}

	[SerializeField]
	private Vector2 startPos;

	[SerializeField]
	private Vector2 endPos;

	[SerializeField]
	private float speed;

	private RectTransform rect;

	private float time;

	private float normalizedTime = 0f;

	private float distance;

    private Coroutine coroutine;

	public static Action<UIMove> HidingHander;
	private Direction dir;

	void Start()
	{
        dir = Direction.Close;
        rect = GetComponent<RectTransform>();
		HidingHander += OnElemenHiding;
	}

    private void OnElemenHiding(UIMove obj)
    {
        if (obj == this)
		{
            return;
		}
		Revers();
	}

	public void Forward()
	{
		// While a slide is running, in the Forward or Revers state, a Forward call does nothing.
		if (dir == Direction.Open)
		{
			Revers();
		}
		else if (dir == Direction.Close)
		{
			StopAllCoroutines();
			StartCoroutine(Moving());
		}
	}

	public void Revers()
	{
        // Stopping coroutines lets a reverse interrupt an opening slide, which then goes back from
        // the current position.
        StopAllCoroutines();
		StartCoroutine(Reversing());
	}

	public void HideAll()
	{
		HidingHander?.Invoke(null);
	}

	IEnumerator Moving()
	{
        HidingHander?.Invoke(this);
		dir = Direction.Forward;
        time = 0f;
        distance = Vector2.Distance(rect.anchoredPosition, endPos);
        Vector2 fromPos = this.rect.anchoredPosition;
		normalizedTime = 0f;
        // The loop stops when x reaches endPos.x or normalizedTime reaches 1. The position update
        // after the yield still applies the last computed value.
        while (rect.anchoredPosition.x < endPos.x && normalizedTime < 1f)
		{
			time += Time.deltaTime * speed;
			// normalizedTime grows by deltaTime times speed squared over distance. For example,
			// speed 10 and distance 200 reach 1 after two seconds; Vector2.Lerp clamps anything
			// above 1.
			normalizedTime = time / (distance / speed);
			yield return null;
			rect.anchoredPosition = Vector2.Lerp(fromPos, endPos, normalizedTime);
		}
        dir = Direction.Open;
    }

	IEnumerator Reversing()
	{
		this.dir = Direction.Revers;
        time = 0f;
        distance = Vector2.Distance(rect.anchoredPosition, startPos);
        Vector2 fromPos = this.rect.anchoredPosition;
        normalizedTime = 0;
		// A panel already at or left of startPos.x skips the loop and is marked Close at once.
		while (rect.anchoredPosition.x > startPos.x && normalizedTime < 1)
		{
			time += Time.deltaTime * speed;
			normalizedTime = time / (distance / speed);
			yield return null;
			rect.anchoredPosition = Vector2.Lerp(fromPos, startPos, normalizedTime);
		}
        dir = Direction.Close;
    }

	private void OnDestroy()
	{
		HidingHander -= OnElemenHiding;
	}
}
