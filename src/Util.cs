/*
 * Shared helpers: XML round-tripping of objects with XmlSerializer, time and hex-colour
 * formatting, sprite lookups by enum value into GameManager's gameData arrays, and the power-up
 * choice for each slot of a level. The sprite lookups rely on the enums' numeric values matching
 * array positions, so reordering an enum or an array changes which sprite is returned.
 */
using I2.Loc;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class Util {

	/// <summary>
	/// Serialize an object into an XML string
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public static string Serialize(object obj) {
		StringBuilder stringBuilder = new StringBuilder();
		// The serializer is built from the runtime type of obj, so a derived object is written
		// with its own members; a null obj throws NullReferenceException here.
		XmlSerializer serializer = new XmlSerializer(obj.GetType());
		using(TextWriter textWriter = new StringWriter(stringBuilder)) {
			serializer.Serialize(textWriter, obj);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Parse an XML into an object of with a specific type
	/// </summary>
	/// <param name="xml"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	public static object DeSerialize(string xml, Type type) {
		object obj;
		XmlSerializer serializer = new XmlSerializer(type);
		using (TextReader textReader = new StringReader(xml)) {
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, the reader does not fetch external resources that the XML refers
			// to.
			settings.XmlResolver = null;
			using (XmlReader xmlReader = XmlReader.Create(textReader, settings)) {
				obj = serializer.Deserialize(xmlReader);
			}
		}
		return obj;
	}

	//Formata uma quantidade de segundos para o formato 00:00
	public static string SecondsToString(float seconds) {
		// Hours are dropped and fractions truncated: 3725.9 seconds is 1 h 2 min 5 s and gives
		// "02:05".
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return t.Minutes.ToString("00") + ":" +
		t.Seconds.ToString("00");
	}
	//Formata uma quantidade de segundos para o formato 00:00:00
	public static string SecondsToLargeString(float seconds) {
		// Days are dropped: 90000 seconds is 1 day 1 hour and gives "01:00:00".
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
	}
		
    //Converte HEX para cor
	public static Color HexToColor(string hex) {
		// Accepts an optional "0x" or "#" and six or eight hex digits. "#FF8000" gives
		// (255,128,0,255), and an eighth-digit pair sets alpha. Fewer than six digits makes
		// Substring throw.
		hex = hex.Replace("0x", ""); 
		hex = hex.Replace("#", ""); 
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8) {
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);	
		}
		return new Color32(r,g,b,a);
	}

	public static Sprite GetCellSprite(CellStateType cellState) {
		return Singleton<GameManager>.Instance.gameData.cellSprites[(int)cellState];
	}

    public static Sprite GetGalssSprite(CellGlassType cellGlass) {
        return Singleton<GameManager>.Instance.gameData.cellGlassSprites[(int)cellGlass];
    }

	public static Sprite GetNectarSprite(NectarType nectarType) {
        // Nectar sprites share cellSprites, shifted by one: NectarType value n reads cellSprites[n
        // + 1].
        return Singleton<GameManager>.Instance.gameData.cellSprites[(int)nectarType + 1];
	}

    public static PowerUpType GetPowerUpType(int levelId, int chapterId, int index) {
        // levelId counts across all chapters and each chapter is treated as holding 30 levels:
        // chapter 2, level 65 reads levels[5].
        LevelData data = Singleton<GameManager>.Instance.gameData.chapters[chapterId].levels[levelId - (chapterId * 30)];
        // Slot 1 is always CELL. Slot 0 is TIME for timed levels and MOVES otherwise. Slot 2, and
        // any other index, is MULTICOLOR for ORDERS levels and BOMB otherwise.
        if (data.levelType == LevelType.TIMED) {
            if (index == 0) {
                return PowerUpType.TIME;
            }else if(index == 1) {
                return PowerUpType.CELL;
            }else {
                return PowerUpType.BOMB;
            }
        }else if(data.levelType == LevelType.ORDERS) {
            if (index == 0) {
                return PowerUpType.MOVES;
            }else if(index == 1) {
                return PowerUpType.CELL;
            }else {
                return PowerUpType.MULTICOLOR;
            }
        }else {
            if (index == 0) {
                return PowerUpType.MOVES;
            }else if(index == 1) {
                return PowerUpType.CELL;
            }else {
                return PowerUpType.BOMB;
            }
        }
    }
}
