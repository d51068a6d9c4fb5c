/*
 * Holds the main menu's play-mode animator and the Local or Online switch state.
 */
using UnityEngine;

public class MainMenuView : Singleton<MainMenuView>
{
    public enum SwitchState
    {
        Local,
        Online,
    }

    public Animator playModeAnim;
    public SwitchState gameModeSwitch = SwitchState.Local;
}
