/*
 * Turns an XML note list into JSON. Every three text nodes, in document order, become one note's
 * id, begin and end. The notes are written out through Newtonsoft.Json with lowercase property
 * names, and Start runs one conversion with fixed file names.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using System.Collections.Generic;
using System;
public class Converter : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Convert ("xmlFile.xml", "jsonFile.json");
	}




	public void Convert (string fileNameInput, string fileNameOutput) {
		string xml = File.ReadAllText("/Users/aldanix/Desktop/piano/"+fileNameInput);
		JsonNoteList jsonNotes = new JsonNoteList ();
		jsonNotes.notes = new List<JsonNote> ();
		JsonNote currentNote = null;
		using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml)))
		{
			int i = 0;
			while (reader.Read()) // reads each node in the xml
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Text)  // gets only text
				{
					i++;
					// Counter i cycles 1 to 3, so a trailing group of one or two text nodes never
					// reaches Add and is dropped.
					if (i==1){ 
						currentNote = new JsonNote();
						currentNote.id = reader.Value; 
					} else if (i== 2) {
						// float.Parse uses the current culture, so a value such as 1.5 may fail to
						// parse where the comma is the decimal mark.
						currentNote.begin = float.Parse (reader.Value);
					} else if (i==3) {
						currentNote.end = float.Parse (reader.Value);
						jsonNotes.notes.Add (currentNote);
						i = 0;
					}

				}
			}
			String jsonString = JsonConvert.SerializeObject(jsonNotes);
			File.WriteAllText("/Users/aldanix/Desktop/piano/"+fileNameOutput, jsonString);

		}
	}
	private class JsonNoteList {
		public List<JsonNote> notes;
	}
	private class JsonNote {
		public string id { get; set; }
		public float begin { get; set; }
		public float end { get; set; }
	}
}
