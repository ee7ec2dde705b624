using System;
using System.Globalization;

namespace OrgStructure.Model;

/// <summary>
/// Проверка согласованности периодов: замещение не шире и не начинается раньше назначения.
/// Сравнение по календарным дням (без учёта времени).
/// </summary>
public static class SubstitutionPeriodValidation
{
	/// <param name="appointmentTo">null = период назначения без окончания</param>
	public static string? GetError(
		Guid appointmentId,
		DateTime appointmentFrom,
		DateTime? appointmentTo,
		Guid substitutionId,
		DateTime substitutionFrom,
		DateTime substitutionTo)
	{
		// The From-before-To check uses full values including time, while the appointment bounds
		// use dates only.
		if (substitutionFrom <= substitutionTo
			&& substitutionFrom.Date >= appointmentFrom.Date
			&& (appointmentTo is null || substitutionTo.Date <= appointmentTo.Value.Date))
		{
			return null;
		}

		// Dates are formatted with the invariant culture so the message is the same on any server
		// locale.
		var appointmentToText = appointmentTo?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "без окончания";
		return
			"Период замещения не согласован с назначением. " +
			FormattableString.Invariant($"Назначение: ID={appointmentId}, период={appointmentFrom:yyyy-MM-dd} — {appointmentToText}. ") +
			FormattableString.Invariant($"Замещение: ID={substitutionId}, период={substitutionFrom:yyyy-MM-dd} — {substitutionTo:yyyy-MM-dd}.");
	}
}
