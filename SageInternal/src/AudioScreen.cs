/*
 * Adds nothing to SettingsScreen; all of its behaviour comes from the base class.
 */
using UnityEngine;

public class AudioScreen : SettingsScreen
{

}
