/*
 * Level definition asset with a text form. Export writes the fields as one semicolon-separated
 * string, and Import parses the same order back. The layout is three star thresholds, level type,
 * difficulty, moves, time, 61 cell values, 61 glass values and 4 random percentages, followed by
 * any number of order type/value pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[HideInInspector]
public class LevelData : ScriptableObject {
	
	public int pointsToStar1;
	public int pointsToStar2;
	public int pointsToStar3;
	public LevelType levelType;
	public float difficulty;
	public int moves;
	public int time;

	public Order[] orders;
	public int[] cells;
	public int[] glases;

	public GameObject piece1;
	public GameObject piece2;

	public float[] randomPercentages;

	public string Export(){
		
		string values = string.Empty;
		
		values += this.pointsToStar1.ToString() + ";";
		values += this.pointsToStar2.ToString() + ";";
		values += this.pointsToStar3.ToString() + ";";	
		
		values += this.levelType.ToString() + ";";
		// Floats use the current culture's formatting, so Import's float.Parse reads them back
		// reliably only under the same culture.
		values += this.difficulty.ToString() + ";";	
		
		values += this.moves.ToString() + ";";
		values += this.time.ToString() + ";";
		
		// Exactly 61 values are written, so shorter arrays throw and extra entries are ignored.
		for (int i = 0; i < 61; i++) {
			values += this.cells[i].ToString() + ";";
		}

		for (int i = 0; i < 61; i++) {
			values += this.glases[i].ToString() + ";";
		}

		for (int i = 0; i < 4; i++) {
			values += this.randomPercentages[i].ToString() + ";";
		}
		
		
		

		foreach (Order item in this.orders) {           
			values += item.orderType.ToString() + ";";
			values += item.value.ToString() + ";";	                  
		}

		// Drops the trailing separator after the last value.
		values = values.Substring(0, values.Length - 1);
		
		
		return values;
		
	}
	
	public void Import(string value){
		string[] values = value.Split(';');
		
		int i = 0;
		
		this.pointsToStar1 = int.Parse(values[i]); i++;
		this.pointsToStar2 = int.Parse(values[i]); i++;
		this.pointsToStar3 = int.Parse(values[i]); i++;	
		
		
		// Enum names are matched case-insensitively.
		this.levelType = (LevelType)System.Enum.Parse(typeof(LevelType), values[i], true); i++;
		this.difficulty = float.Parse(values[i]); i++;	
		
		this.moves = int.Parse(values[i]); i++;
		this.time = int.Parse(values[i]); i++;
		
		
		this.cells = new int[61];
		for (int j = 0; j < 61; j++) {
			this.cells[j] = int.Parse(values[i]); i++;
		}
	
		this.glases = new int[61];
		for (int j = 0; j < 61; j++) {
			this.glases[j] = int.Parse(values[i]); i++;
		}

		this.randomPercentages = new float[4];
		for (int j = 0; j < 4; j++) {
			this.randomPercentages[j] = float.Parse(values[i]); i++;
		}

		
		List<Order> orders = new List<Order>();
		
		// Everything after the fixed 133 fields is read as order pairs. An empty type field skips
		// its pair by advancing two positions.
		if (i < values.Length)
		{
			while(i < values.Length){
				Order order = new Order();
				if(values[i].Trim() != string.Empty){
					order.orderType = (OrderType)System.Enum.Parse(typeof(OrderType), values[i], true); i++;
					order.value = int.Parse(values[i]); i++;			
					orders.Add(order);
				}
				else{ i += 2;}
			}
		}
		
		this.orders = orders.ToArray();
	}
}
[System.Serializable]
public class Order {
	public OrderType orderType;
	public int value;
}
