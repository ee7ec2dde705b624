using OrgStructure.Core.Constants;
using System.ComponentModel.DataAnnotations;

namespace OrgStructure.Model;

/// <summary>
/// запрос на создание/обновление данных о сотруднике
/// </summary>
public sealed class UpsertPersonRequest
{
    /// <summary>
    /// Идентификатор пользователя
    /// </summary>
    [Key]
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Имя
    /// </summary>
    [Required]
    [MaxLength(InputLengthConstants.FIRST_NAME_MAX_LEN)]
    public required string FirstName { get; set; }

    /// <summary>
    /// Отчество
    /// </summary>
    [MaxLength(InputLengthConstants.MIDDLE_NAME_MAX_LEN)]
    public string? MiddleName { get; set; }

    /// <summary>
    /// Фамилия
    /// </summary>
    [Required]
    [MaxLength(InputLengthConstants.LAST_NAME_MAX_LEN)]
    public required string LastName { get; set; }

    /// <summary>
    /// Месторасположение
    /// </summary>
    [MaxLength(InputLengthConstants.LOCATION_MAX_LEN)]
    public string? Location { get; set; }

    /// <summary>
    /// Телефоны
    /// </summary>
    [MaxLength(10)]
    public string[] Phones { get; set; } = [];

    /// <summary>
    /// Почты
    /// </summary>
    [MaxLength(10)]
    public string[] Emails { get; set; } = [];

    /// <summary>
    /// Дата рождения
    /// </summary>
    public DateTime? BirthDate { get; set; }

    /// <summary>
    /// Пол сотрудника
    /// </summary>
    public Gender Gender { get; set; }

    /// <summary>
    /// Почта аккаунта
    /// </summary>
    public string? AuthenticationEmail { get; set; }

    /// <summary>
    /// Логин аккаунта
    /// </summary>
    public string? AuthenticationLogin { get; set; }
}
