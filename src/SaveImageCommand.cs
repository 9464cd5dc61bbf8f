using System;
using System.IO;
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Saves the PNG file that SaveImageSignal names to the photo gallery, a folder under
/// persistentDataPath, and reports whether it worked.
/// </summary>
public class SaveImageCommand : Command
{
    [Inject]
    public string imagePath { get; set; }

    [Inject]
    public Action<bool> onSaved { get; set; }

    public override void Execute()
    {
        bool saved = false;
        try
        {
            string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
            Directory.CreateDirectory(gallery);
            File.Copy(imagePath, Path.Combine(gallery, Path.GetFileName(imagePath)), true);
            saved = true;
        }
        catch (Exception e)
        {
            Debug.LogError("SaveImageCommand: " + imagePath + " not saved: " + e.Message);
        }

        if (onSaved != null)
            onSaved(saved);
    }
}
