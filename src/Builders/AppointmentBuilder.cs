/*
 * Turns appointment DTOs into Appointment objects linked to people, staff positions and employee
 * contracts, then gives each person an appointment list and a main appointment. It reads
 * org.People and org.StaffPositions, so those must be filled before Build runs. It sets
 * org.Appointments before the last loop, which looks main appointments up there.
 */
using System.Collections.ObjectModel;
using System.Linq;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;

namespace OrgStructure.Builders;

internal class AppointmentBuilder : IOrganizationBuilder
{
	public void Build(Organization org, OrganizationDTO bundle)
	{
		var appointments = new List<Appointment>();
		var appointmentsByPersonIds = new Dictionary<Guid, List<Appointment>>();

		var contracts = org.People.SelectMany(x => x.EmployeeContracts);

		foreach (AppointmentDTO dto in bundle.Appointments)
		{
			var appointment = new Appointment
			{
				Organization = org,
				Id = dto.Id,
				ExternalId = dto.ExternalId,
				From = dto.From,
				To = dto.To,
				TabelNumber = dto.TabelNumber,
				Type = dto.Type,
				IsLongHours = dto.IsLongHours,
				Person = org.People[dto.PersonId],
				StaffPosition = org.StaffPositions.GetOrDefault(dto.StaffPositionId),
			};

			// Appointments whose person or staff position does not resolve are dropped. Those
			// starting after the current time are dropped too.
			if (appointment is { Person: not null, StaffPosition: not null })
			{
				if (dto.From > DateTime.Now)
				{
					continue;
				}

				appointmentsByPersonIds
					.GetOrAdd(dto.PersonId, _ => new List<Appointment>())
					.Add(appointment);

				// If several active appointments share a staff position, the last one in the
				// bundle wins.
				if (appointment.IsActive())
				{
					appointment.StaffPosition.Appointment = appointment;
				}

				if (dto.EmployeeContractId != null)
				{
					contracts.FirstOrDefault(x => x.Id == dto.EmployeeContractId.Value)?.InternalAppointments.Add(appointment);
				}

				appointments.Add(appointment);
			}
		}

		org.Appointments = new AppointmentCollection(appointments, org);

		foreach (PersonDTO personDTO in bundle.Persons)
		{
			// People with no kept appointments get an empty list rather than null.
			var personAppointments = appointmentsByPersonIds.GetOrDefault(personDTO.Id, id => new List<Appointment>());
			org.People[personDTO.Id].Appointments = new ReadOnlyCollection<Appointment>(personAppointments);
		}

		foreach (PersonDTO personDTO in bundle.Persons)
		{
			if (personDTO.MainAppointmentId.HasValue)
			{
				Appointment appointment = org.Appointments.GetOrDefault(personDTO.MainAppointmentId.Value);

				// A main appointment that is missing or inactive is cleared. A person without
				// MainAppointmentId keeps whatever value it already had.
				org.People[personDTO.Id].MainAppointment = appointment is not null && appointment.IsActive()
					? appointment
					: null;
			}
		}
	}
}
