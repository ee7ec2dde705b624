/*
 * Describes one subordination link from a staff position to a subordinate, whose kind is given by
 * SubordinateType.
 */
using System;
using OrgStructure.Common.Entities;

namespace OrgStructure.Contracts.DTO
{
    public record SubordinationDTO
    {
        public Guid Id { get; init; }
        public Guid StaffPositionId { get; init; }
        public Guid SubordinateId { get; init; }
        public SubordinateType SubordinateType { get; init; }
    }
}
