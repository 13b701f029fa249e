/*
 * Runs one scripted session of the UI framework and prints what it observes: the manager opens
 * SamplePanel from its registered prefab, the mouse hovers, presses and releases over its button,
 * its SubUI is closed and reopened, and the panel is closed. Frame() runs one engine frame of 1/60
 * s after each change, so the printed state is read only after a frame has passed.
 */
using System;
using DORDALIX.UIFramework;
using Examples.UIFramework;
using UnityEngine;
using UnityEngine.EventSystems;

// Does the host's part for the UI framework: a scene object holding UIManager, the UIRoot and
// panel prefabs as Resources assets, frames and the mouse.
SampleAssets.RegisterUIRoot();
// With needGlobalMask true, the global mask's active flag is printed once with the panel open and
// once after it closes.
SampleAssets.RegisterSamplePanel(needGlobalMask: true);
void Frame() => EngineHost.RunFrame(1 / 60f);

var manager = new GameObject("UIManager").AddComponent<UIManager>();
manager.OnPanelOpened += p => Console.WriteLine($"  event: panel opened: {p.GetType().Name}");
manager.OnPanelClosed += p => Console.WriteLine($"  event: panel closed: {p.GetType().Name}");
manager.OnSubUIOpened += s => Console.WriteLine($"  event: sub-UI opened: {s.GetType().Name}");
manager.OnSubUIClosed += s => Console.WriteLine($"  event: sub-UI closed: {s.GetType().Name}");
Frame();

Console.WriteLine("OpenPanel<SamplePanel>()");
var panel = manager.OpenPanel<SamplePanel>();
Frame();
Console.WriteLine($"  state {panel.GetCurrentUIState()}, sort order {panel.GetComponent<Canvas>().sortingOrder}, global mask shown: {manager.GlobalMaskCanvas.gameObject.activeSelf}");

panel.Button.AddUIEventListener(UIEventType.PointerClick, (data, args) =>
    Console.WriteLine($"  listener: button clicked with the {((PointerEventData)data).button} button"));
// The screen's centre, where the 200 x 80 button of the full-screen panel lies.
var button = new Vector2(Screen.width / 2f, Screen.height / 2f);
Console.WriteLine($"mouse over the button {button}");
EngineHost.SetMouse(button, false);
Frame();
Console.WriteLine($"  profile: button colour {panel.Button.color} (hover)");
EngineHost.SetMouse(button, true);
Frame();
Console.WriteLine($"  profile: button colour {panel.Button.color} (pressed)");
Console.WriteLine("mouse released");
EngineHost.SetMouse(button, false);
Frame();
Console.WriteLine($"  profile: button colour {panel.Button.color} (hover)");
Console.WriteLine($"IsPointerOverUI {button}: {manager.IsPointerOverUI(button)}; at (10, 10): {manager.IsPointerOverUI(new Vector2(10, 10))}");
Console.WriteLine("TriggerUIEventAtScreenPosition(pointerClickHandler)");
manager.TriggerUIEventAtScreenPosition(ExecuteEvents.pointerClickHandler, button);

panel.GetSubUI(out SampleSubUI subUI);
Console.WriteLine("sub-UI close, then open");
subUI.Close();
Console.WriteLine($"  sub-UI state {subUI.GetCurrentUIState()}");
subUI.Open();
Console.WriteLine($"  sub-UI state {subUI.GetCurrentUIState()}");

Console.WriteLine("ClosePanel<SamplePanel>()");
manager.ClosePanel<SamplePanel>();
Frame();
// The discard keeps only GetPanel's bool, whether a SamplePanel can still be found.
Console.WriteLine($"  GetPanel: {manager.GetPanel(out SamplePanel _)}, global mask shown: {manager.GlobalMaskCanvas.gameObject.activeSelf}");
