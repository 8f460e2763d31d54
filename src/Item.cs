/*
 * Loads one item's definition from a text resource named by its id padded to three digits, so id 7
 * reads Data/Item/item_007, parsing one key=value line per field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Item
{
	public int id;//id
	public int cat;
	public string name;
	public string desc;
	public string icon;
	public float price;
	public Dictionary<string,string> attribute;





	public Item(int _id){
		id=_id;
		TextAsset itemText = (TextAsset)Resources.Load("Data/Item/item_"+string.Format("{0:000}", id));
		StringReader reader = new StringReader(itemText.text); 
		string line; 
		while( ( line = reader.ReadLine() ) != null ) //Loops through each line in textfile
		{ 
			// Keys are trimmed but values are not, and unknown keys are ignored. The attribute
			// value holds comma-separated key:value pairs; pairs without a colon are skipped and a
			// repeated key throws from Dictionary.Add.
			string[] parts = line.Split('=');
			parts[0] = parts[0].Trim();
			if(parts[0].Equals("cat")){
				cat = int.Parse(parts[1]);
			}else if(parts[0].Equals("name")){
				name=parts[1];
			}else if(parts[0].Equals("desc")){
				desc=parts[1];
			}else if(parts[0].Equals("icon")){
				icon=parts[1];
			}else if(parts[0].Equals("price")){
				price=float.Parse(parts[1]);
			}else if(parts[0].Equals("attribute")){
				attribute = new Dictionary<string,string>();
				string[] att = parts[1].Split(',');
				if(att.Length>0){
					foreach(string pair in att){
						string[] keyValue = pair.Split(':');
						if(keyValue.Length>1){
							attribute.Add(keyValue[0],keyValue[1]);
						}
					}
				}
				
			}
		} 
		// Done reading
		reader.Close();
	}
}
