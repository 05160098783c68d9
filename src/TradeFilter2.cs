/*
 * Holds optional criteria for filtering trades by a fixed reference, with a check for whether any
 * range or status criterion is set.
 */
using System;

public sealed class TradeFilter2
{
	public readonly string Reference;
	public string Portfolio;
	public string Account;
	public int? MinQuantity;
	public int? MaxQuantity;
	public DateTime? ExpiryDate;
	public int? MinPrice;
	public int? MaxPrice;
	public bool? IsOpen;
	public bool? IsSettled;
	public string Comment;
	public bool IsActive;

	public TradeFilter2(string reference)
	{
		Reference = reference;
	}

	public bool HasAnyCriteria()
	{
		// Only the seven nullable fields count here; Portfolio, Account, Comment and IsActive are
		// ignored, so a filter with just a portfolio returns false.
		if (MinQuantity.HasValue
			|| MaxQuantity.HasValue
			|| ExpiryDate.HasValue
			|| MinPrice.HasValue
			|| MaxPrice.HasValue
			|| IsOpen.HasValue
			|| IsSettled.HasValue)
		{
			return true;
		}

		return false;
	}
}
