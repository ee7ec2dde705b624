namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A single substitution of an appointment by a person over a time span; every substitution belongs
/// to one batch.
/// </summary>
public record SubstitutionDTO
{
    public required Guid Id { get; init; }

    /// <summary>
    /// Id of the person doing substitution.
    /// </summary>
    public required Guid PersonId { get; init; }

    /// <summary>
    /// Id of the substituted appointment.
    /// </summary>
    public required Guid AppointmentId { get; init; }

    /// <summary>
    /// Reason of the substitution.
    /// </summary>
    public string? Reason { get; init; }

    /// <summary>
    /// Order number of the substitution.
    /// </summary>
    public string? OrderNumber { get; init; }

    /// <summary>
    /// Start date.
    /// </summary>
    public required DateTime From { get; init; }

    /// <summary>
    /// End date.
    /// </summary>
    public required DateTime To { get; init; }

    /// <summary>
    /// Id of the creator.
    /// </summary>
    public required Guid? CreatorPersonId { get; init; }

    /// <summary>
    /// The identifier of the replacement batch.
    /// </summary>
    public required Guid BatchId { get; init; }

    /// <summary>
    /// Индикатор наличия права <c>access_to_documents_with_security_classifications</c>.
    ///
    /// Примечание:
    /// 1) <c>true</c>&#160;-&#160;строка относится к замещению,
    /// действующему в настоящий момент и запрос выполняет пользователь с указанным правом
    /// ИЛИ
    /// период действия замещения относится к будущему и запрос выполняет
    /// автор замещения или кадровый администратор;
    /// 2) <c>false</c>&#160;-&#160;строка относится к замещению не попавшему в условие 1.
    /// </summary>
    public bool CanAccessSecurityClassificationDocuments { get; init; }
}
