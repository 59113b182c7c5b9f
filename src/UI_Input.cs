/*
 * Copies values from UI controls into static fields of Data and raises static events when the
 * visuals toggle or the delay changes, so listeners can react. Each public handler takes its
 * control's value. Empty text fields leave the stored value unchanged, and Start fills the
 * algorithm dropdown once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Input : MonoBehaviour
{
    public delegate void ToggleVisualsEvent(bool advanced);
    public static event ToggleVisualsEvent changeOfVisualsEvent;

    public delegate void ChangeDelayEvent();
    public static event ChangeDelayEvent changeOfDelayEvent;

    public InputField rowInput;
    public InputField columnInput;
    public InputField delayInput;

    public Dropdown algorithmsDropdown;
    public Toggle showAdvancedVisuals;

    /// <summary>
    /// The order of these entries sets the index passed to SetAlgorithmIndex. For example, choosing
    /// "Recursive Backtracking" stores 1.
    /// </summary>
    private List<string> algorithms = new List<string>()
    {
        "Hunt and Kill",
        "Recursive Backtracking",
        "Randomized Prims"
    };


    private void Start()
    {
        PopulateDropdown();
    }
    public void AdvancedVisualsToggle()
    {
        Data.showAdvancedVisuals = showAdvancedVisuals.isOn;
        if (changeOfVisualsEvent != null)
        {
            // The new value is passed along, so listeners need not read Data themselves.
            changeOfVisualsEvent(Data.showAdvancedVisuals);
        }
    }
    public void SetDelay(string delay)
    {
        // An empty field returns before conversion, so Data keeps its previous delay and no event
        // fires.
        if(delayInput.text == "")
        {
            return;
        }
        // Convert.ToInt32 throws on non-numeric text such as "abc".
        Data.generatorStepDelay = System.Convert.ToInt32(delay);
        if(changeOfDelayEvent != null)
        {
            changeOfDelayEvent();
        }
    }
    public void SetRows(string rows)
    {
        if(rowInput.text == "")
        {
            return;
        }

        Data.mazeRows = System.Convert.ToInt32(rows);       
    }
    public void SetColumns(string columns)
    {
        if (columnInput.text == "")
        {
            return;
        }

        Data.mazeColumns = System.Convert.ToInt32(columns);
    }
    public void SetAlgorithmIndex(int index)
    {
        Data.algorithmIndex = index;
    }
    private void PopulateDropdown()
    {
        algorithmsDropdown.ClearOptions();
        algorithmsDropdown.AddOptions(algorithms);
    }
}
