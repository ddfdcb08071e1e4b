/*
 * Declares a serializable panel type that adds no members to BasePanel.
 */
using System;

[Serializable]
public class ChineseAboutMenu : BasePanel
{
}
