/*
 * Keeps a probe's light flag and its button and notify handler lists, and turns a button press
 * into a synchronous call of every registered button handler, with the ProbeState as sender. The
 * add and remove methods are marked Synchronized, so for these instance methods the runtime locks
 * on the ProbeState itself while a delegate list is replaced. ButtonEventArgs carries the click
 * type, which is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Velbebex.Common.Dal.Settings;

public class ProbeState
{
    private bool lightEnabled;
    private EventHandler notify;
    private ButtonPressedHandler buttonPressed;
    public bool GetLightEnabled()
    {
        return lightEnabled;
    }
    public void SetLightEnabled(bool value)
    {
        lightEnabled = value;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddNotifyHandler(EventHandler value)
    {
        // The casts go through object so Delegate.Combine can be used on the EventHandler
        // delegate type.
        notify = (EventHandler)(object)Delegate.Combine((Delegate)(object)notify, (Delegate)(object)value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveNotifyHandler(EventHandler value)
    {
        notify = (EventHandler)(object)Delegate.Remove((Delegate)(object)notify, (Delegate)(object)value);
    }
    public void PressButton(ButtonEventArgs value)
    {
        OnButtonPressed(value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddButtonHandler(ButtonPressedHandler value)
    {
        buttonPressed += value;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveButtonHandler(ButtonPressedHandler value)
    {
        buttonPressed -= value;
    }
    /// <summary>
    /// Handlers run on the caller's thread, and with no handlers registered the press is dropped
    /// without error.
    /// </summary>
    private void OnButtonPressed(ButtonEventArgs eventArgs)
    {
        if (buttonPressed != null) { buttonPressed(this, eventArgs); }
    }
}
public class ButtonEventArgs : EventArgs
{
    private readonly ButtonClickType clickType;
    public ButtonEventArgs(ButtonClickType clickType)
    {
        this.clickType = clickType;
    }
    public ButtonClickType ClickType()
    {
        return clickType;
    }
}
