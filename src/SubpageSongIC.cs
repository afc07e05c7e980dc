/*
 * Against a LandingPageModel, toggles the background sound and returns a SubpageSongOC with the
 * sound ID and resulting paused state; other models get no commands.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubpageSongIC : InputCommand
{
	private string m_soundID;

	public SubpageSongIC( string p_soundID)
	{
		m_soundID = p_soundID;
	}

	public override bool IsCommandForHistory()
    {
        return false;
    }

	protected override List<OutputCommand> Execute( Model model)
	{
		if( model is LandingPageModel) {
            List<OutputCommand> commands = new List<OutputCommand>();
            
			try{
                bool paused = (model as LandingPageModel).PlayPauseBackSoung();
                commands.Add(new SubpageSongOC(m_soundID, paused) );
            }catch(Exception){
				Debug.Log("ERROR - " + m_soundID + " song doesn't exists");
			}

			return commands;
		}

		return new List<OutputCommand>();
	}
}
