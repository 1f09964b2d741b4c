/*
 * Pairs a country code with its flag texture.
 */
using UnityEngine;

public class CountryFlag
{
	public string code;
	public Texture2D flag_tex;
}
