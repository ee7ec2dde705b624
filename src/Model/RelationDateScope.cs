/*
 * Overrides "today" for the current async flow. Capture stores the date truncated to midnight, and
 * Dispose restores the previous value, so nested scopes must be disposed innermost first.
 */
using System;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class RelationDateScope : IDisposable
{
	private static readonly AsyncLocal<DateTime?> CapturedDate = new();

	public static DateTime Today => CapturedDate.Value ?? DateTime.Today;

	private readonly DateTime? _previous;

	public static RelationDateScope Capture(DateTime? date = null) => new(date ?? Today);

	private RelationDateScope(DateTime date)
	{
		_previous = CapturedDate.Value;
		CapturedDate.Value = date.Date;
	}

	public void Dispose() => CapturedDate.Value = _previous;
}
