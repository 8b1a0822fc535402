/*
 * Tracks press-and-drag across the PressButtons under this object. A press on any member sets a
 * shared pressing flag and a release clears it. While the flag is set, each member the pointer
 * enters is passed to the OnEnterCallback. OnEnable registers the existing children, and AddChild
 * and RemoveChild keep a map from each child transform to the first PressButton found in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PressGroup : MonoBehaviour
{
    private Action<GameObject> mEnterCallback;
    /// <summary>
    /// Keys are direct children. The value is null when a child has no PressButton; such children
    /// are recorded but get no listeners.
    /// </summary>
    private readonly Dictionary<Transform, PressButton> mElements = new Dictionary<Transform, PressButton>();
    private bool mPressing;

    private void OnEnable()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            AddChild(child);
        }
    }

    /// <summary>
    /// Reparents the child if needed, then registers it once; a repeat call for the same child adds
    /// nothing, so OnEnable running again adds no duplicate listeners.
    /// </summary>
    public void AddChild(Transform child, bool worldPositionStays = false)
    {
        if (child.parent != transform)
        {
            child.SetParent(transform, worldPositionStays);
        }
        if (!mElements.ContainsKey(child))
        {
            var button = child.GetComponentInChildren<PressButton>();
            registElement(button);
            mElements.Add(child, button);
        }
    }

    public void RemoveChild(Transform child)
    {
        PressButton button;
        if (mElements.TryGetValue(child, out button))
        {
            unregistElement(button);
            mElements.Remove(child);
        }
    }

    private void registElement(PressButton pressButton)
    {
        if (!pressButton)
        {
            return;
        }
        pressButton.onDown.AddListener(onPress);
        pressButton.onUp.AddListener(onUp);
        pressButton.onExit.AddListener(onExit);
        // Single delegate slot on the button, so the group that registered it last receives its
        // enter notifications.
        pressButton.onObjectEnter = onObjectEnter;
    }

    private void unregistElement(PressButton pressButton)
    {
        if (!pressButton)
        {
            return;
        }
        pressButton.onDown.RemoveListener(onPress);
        pressButton.onUp.RemoveListener(onUp);
        pressButton.onExit.RemoveListener(onExit);
        pressButton.onObjectEnter = null;
    }

    private void onPress()
    {
        mPressing = true;
    }

    private void onUp()
    {
        mPressing = false;
    }

    private void onExit()
    {
    }

    /// <summary>
    /// PressButton raises enter right after down, so the pressed member itself is reported first,
    /// with the flag already set.
    /// </summary>
    private void onObjectEnter(GameObject selected)
    {
        if (mPressing && mEnterCallback != null)
        {
            mEnterCallback(selected);
        }
    }

    /// <summary>
    /// Clears only the map and the pressing flag; listeners already added stay on the buttons.
    /// </summary>
    public void Clear()
    {
        mPressing = false;
        mElements.Clear();
    }

    public Action<GameObject> OnEnterCallback
    {
        set { mEnterCallback = value; }
    }
}
