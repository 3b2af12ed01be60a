/*
 * Activates the reporter object when a sequence of corner-button presses matches password. Each
 * button appends a code from 1 to 4. Once the input reaches the password's length, it is checked a
 * single time and input locks, whatever the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReporterPattern : MonoBehaviour {

    public GameObject reporter;
    public int[] password;
    private List<int> inputPass = new List<int>();
    private bool isDone;
	
    void Awake()
    {
        // The reporter stays hidden until the right sequence is entered.
        reporter.SetActive(false);
    }

    public void LeftUp()
    {
        if (!isDone)
            AddPassword(1);
    }

    public void RightUp()
    {
        if(!isDone)
            AddPassword(2);
    }

    public void LeftDown()
    {
        if (!isDone)
            AddPassword(3);
    }

    public void RightDown()
    {
        if (!isDone)
            AddPassword(4);
    }

    void AddPassword(int value)
    {
        inputPass.Add(value);

        // The check compares in order: password {1, 4, 2} matches only LeftUp, RightDown, RightUp.
        if(inputPass.Count == password.Length)
        {
            bool corrected = true;
            // isDone is set before the comparison, so a wrong attempt also blocks all further
            // presses.
            isDone = true;

            for(int i = 0;i < password.Length;i++)
            {
                if (inputPass[i] != password[i])
                {
                    corrected = false;
                    break;
                }
            }

            if(corrected == true)
            {
                reporter.SetActive(corrected);
            }
        }
    }
}
