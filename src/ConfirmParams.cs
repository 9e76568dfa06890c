/*
 * Holds two callbacks and four text keys for a cancel/confirm prompt.
 */
using System;

public class ConfirmParams
{
    public System.Action cancelAction, confirmAction;
    public string titleKey, subtitleKey, cancelKey, confirmKey;
}
