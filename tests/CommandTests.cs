/*
 * Runs the organization structure's write commands against the sample services and checks each
 * outcome by reading the cache's Current again once the command has completed. Every test builds
 * its own service provider and starts its own cache through Start. The passing cases cover
 * favorites, facsimiles, substitutions, procurations, digital signatures, org groups, relation
 * types and relations. The rejected cases expect either an ArgumentOutOfRangeException or a silent
 * no-op, and in both Current must still be the very same object as before. The last two tests
 * cover ordering: a later command sees an earlier one's change, and commands issued together, even
 * alongside a refresh, all survive.
 */
using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Model;
using OrgStructure.Model.OrgGroups;

namespace OrgStructure.Tests;

/// <summary>
/// Commands of the model in file mode: each goes through the executor and its handler, and a fresh
/// Current shows the result.
/// </summary>
public class CommandTests
{
    /// <summary>
    /// Hands back the cache only after its Start has completed, so every test reads Current from a
    /// started cache built on that test's own provider.
    /// </summary>
    private static async Task<OrganizationClientCache> Start(ServiceProvider services)
    {
        var cache = services.Cache();
        await cache.Start();
        return cache;
    }

    [Fact]
    public async Task Favorites_of_people_and_units_are_added_and_removed()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var org = cache.Current;

        // The first add goes through the snapshot taken before any command, and the second through
        // a freshly read Current. Both favorites are then expected on Person(3), so the second
        // command must build on the first one's result.
        await org.People[Sample.Person(3)].AddToFavorite(org.People[Sample.Person(4)]);
        await cache.Current.People[Sample.Person(3)].AddToFavorite(cache.Current.OrgUnits[Sample.Unit(2)]);
        // Person(3) is read again after both awaits because the assertions look for the updated
        // favorite lists on the newly read person.
        var sidorova = cache.Current.People[Sample.Person(3)];
        Assert.Equal([Sample.Person(4)], sidorova.FavoritePeople.Select(x => x.Id));
        Assert.Equal([Sample.Unit(2)], sidorova.FavoriteOrgUnits.Select(x => x.Id));

        var ivanov = cache.Current.People[Sample.Person(1)];
        // The two emptiness checks below hold only if the sample gives Person(1) no favorites
        // other than Person(2) and Unit(3).
        await ivanov.RemoveFromFavorite(cache.Current.People[Sample.Person(2)]);
        await cache.Current.People[Sample.Person(1)].RemoveFromFavorite(cache.Current.OrgUnits[Sample.Unit(3)]);
        // Reassigned because the earlier object was read before either removal had finished.
        ivanov = cache.Current.People[Sample.Person(1)];
        Assert.Empty(ivanov.FavoritePeople);
        Assert.Empty(ivanov.FavoriteOrgUnits);
    }

    [Fact]
    public async Task Facsimiles_are_saved_and_removed()
    {
        using var services = Sample.Services();
        var cache = await Start(services);

        // A Text facsimile is accepted with an empty Value array. A test further down shows that
        // the opposite pairing, a Signature carrying ValueText, is rejected.
        await cache.Current.People[Sample.Person(3)].AddFacsimile(new SaveFacsimileDTO
        {
            PersonId = Sample.Person(3), ValueType = FacsimileValueType.Text, ValueText = "А.С. Сидорова", Value = [], Width = 90
        });
        // Assert.Single expects exactly one facsimile on the freshly read Person(3), with the text
        // and the width of 90 carried through from the DTO.
        var facsimile = Assert.Single(cache.Current.People[Sample.Person(3)].Facsimiles);
        Assert.Equal("А.С. Сидорова", facsimile.ValueText);
        Assert.Equal(90, facsimile.Width);

        // Removal is keyed by person and value type, not by a facsimile id. The emptiness check
        // holds only if the sample gives Person(1) no facsimile of any other type.
        await cache.Current.People[Sample.Person(1)].RemoveFacsimile(new RemoveFacsimileDTO
        {
            PersonId = Sample.Person(1), ValueType = FacsimileValueType.Signature
        });
        Assert.Empty(cache.Current.People[Sample.Person(1)].Facsimiles);
    }

    [Fact]
    public async Task Substitutions_are_created_and_removed()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        // The caller chooses the id of the new substitution, and the assertions find the
        // substitution again by that id.
        var id = Guid.NewGuid();

        // The period runs from yesterday to tomorrow, so it spans the current day whenever the
        // test runs. Assert.Single then expects this substitution to be the only one returned for
        // Appointment(5).
        await cache.Current.Substitutions.Create([new NewSubstitutionDTO
        {
            SubstitutionId = id, PersonId = Sample.Person(7), AppointmentId = Sample.Appointment(5),
            Reason = "Отпуск", From = DateTime.Today.AddDays(-1), To = DateTime.Today.AddDays(1)
        }]);
        var substitution = Assert.Single(cache.Current.Substitutions.GetActualForAppointment(Sample.Appointment(5)));
        Assert.Equal(id, substitution.Id);
        Assert.Equal(Sample.Person(7), substitution.Person.Id);

        // A sample substitution is removed while the new one must remain, which shows that removal
        // touches only the id it is given.
        await cache.Current.Substitutions.Remove(new RemoveSubstitutionDTO { SubstitutionId = Sample.Id(7, 1) });
        Assert.False(cache.Current.Substitutions.Contains(Sample.Id(7, 1)));
        Assert.True(cache.Current.Substitutions.Contains(id));
    }

    [Fact]
    public async Task Procurations_are_created_deactivated_and_activated()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var id = Guid.NewGuid();

        // The access list is not read back from the procuration itself. Instead, exactly one
        // relation in Relations must have the new procuration as its dependent and Person(7) as
        // its principal.
        await cache.Current.Procurations.Create(new NewProcurationDTO
        {
            Id = id, Number = "Д-3/2026", IssueDate = DateTime.Today, GranterOrganizationId = Sample.Unit(1),
            GranterPersonId = Sample.Person(1), ProxyPersonId = Sample.Person(3),
            Authorities = [new ProcurationAuthorityDTO { Code = "SIGN", Description = "Подписание" }],
            AccessList = [Sample.Person(7)]
        });
        var created = cache.Current.Procurations.GetByNumber("Д-3/2026");
        Assert.Equal(id, created.Id);
        Assert.Equal(Sample.Person(3), created.Proxy.Id);
        Assert.Equal("SIGN", Assert.Single(created.Authorities).Code);
        var access = Assert.Single(cache.Current.Relations, x => x.Dependent.Id == id);
        Assert.Equal(Sample.Person(7), access.Principal.Id);

        // A fixed timestamp, so Deactivate can be checked to store exactly the time it is given.
        // Activate, in turn, must leave DeactivationTime null.
        var time = new DateTime(2026, 5, 1);
        await cache.Current.Procurations[Sample.Id(9, 1)].Deactivate(time);
        await cache.Current.Procurations[Sample.Id(9, 2)].Activate();
        Assert.Equal(time, cache.Current.Procurations[Sample.Id(9, 1)].DeactivationTime);
        Assert.Null(cache.Current.Procurations[Sample.Id(9, 2)].DeactivationTime);
    }

    [Fact]
    public async Task Digital_signatures_are_added_and_removed()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var id = Guid.NewGuid();

        await cache.Current.DigitalSignatures.Create(new NewDigitalSignatureDTO
        {
            Id = id, PersonId = Sample.Person(2), SerialNumber = "7C00000002", ValidToDate = new DateTime(2099, 1, 1)
        });
        Assert.Equal("7C00000002", Assert.Single(cache.Current.People[Sample.Person(2)].DigitalSignatures).SerialNumber);

        // After this sample signature is removed, Person(1) is expected to have no signatures
        // left, so the sample gives that person only this one.
        await cache.Current.DigitalSignatures.Remove(new RemoveDigitalSignatureDTO { DigitalSignatureId = Sample.Id(5, 1) });
        Assert.Empty(cache.Current.People[Sample.Person(1)].DigitalSignatures);
        Assert.False(cache.Current.DigitalSignatures.Contains(Sample.Id(5, 1)));
    }

    [Fact]
    public async Task Org_groups_are_created_edited_and_deleted()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var group = new OrgGroupDTO { Id = Guid.NewGuid(), Name = "Бухгалтеры", Type = OrgGroupType.Custom };

        await cache.Current.OrgGroups.Create(group);
        Assert.Equal("Бухгалтеры", cache.Current.OrgGroups[group.Id].Name);

        // The edit DTO sets Name and Description and leaves Type unset.
        await cache.Current.OrgGroups.Edit(new OrgGroupDTO { Id = group.Id, Name = "Бухгалтерия", Description = "Все" });
        Assert.Equal("Все", cache.Current.OrgGroups[group.Id].Description);

        // Deletion only sets a flag: the group can still be looked up by id afterwards and keeps
        // its edited name, while the sample group is checked to stay undeleted.
        await cache.Current.OrgGroups.Delete(group);
        Assert.True(cache.Current.OrgGroups[group.Id].IsDeleted);
        Assert.Equal("Бухгалтерия", cache.Current.OrgGroups[group.Id].Name);
        Assert.False(cache.Current.OrgGroups[Sample.Id(12, 1)].IsDeleted);
    }

    [Fact]
    public async Task Relation_types_are_created_and_relations_updated()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var typeId = Guid.NewGuid();
        var relationId = Guid.NewGuid();

        await cache.Current.RelationTypes.Create(new RelationTypeDTO { Id = typeId, Name = "Наставник" });
        Assert.Equal("Наставник", cache.Current.RelationTypes[typeId].Name);

        // One Update both adds the new relation and removes a sample relation. The added relation
        // uses the type created by the previous command, so resolving relation.Type.Name checks
        // the link between the two.
        await cache.Current.Relations.Update(new RelationModificationDTO
        {
            RelationsToAdd = [new RelationDTO
            {
                Id = relationId, TypeId = typeId, PrincipalId = Sample.Person(4), PrincipalType = OrgItemType.Person,
                DependentId = Sample.Person(6), DependentType = OrgItemType.Person
            }],
            RelationsIdsToRemove = [Sample.Id(8, 3)]
        });
        var relation = cache.Current.Relations[relationId];
        Assert.Equal("Наставник", relation.Type.Name);
        Assert.Equal(Sample.Person(6), relation.Dependent.Id);
        Assert.False(cache.Current.Relations.Contains(Sample.Id(8, 3)));
    }

    [Fact]
    public async Task A_used_procuration_number_throws_and_leaves_the_structure()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var before = cache.Current;

        // The command is issued on the snapshot held in before, and the number is expected to be
        // taken already by a sample procuration. Afterwards Assert.Same requires Current to be
        // that same object, so the rejected command published nothing.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => before.Procurations.Create(new NewProcurationDTO
        {
            Id = Guid.NewGuid(), Number = "Д-1/2024", GranterOrganizationId = Sample.Unit(1),
            GranterPersonId = Sample.Person(1), ProxyPersonId = Sample.Person(3)
        }));

        Assert.Same(before, cache.Current);
        // Two is the count of procurations in the sample, so the rejected procuration was not
        // added.
        Assert.Equal(2, cache.Current.Procurations.Count);
    }

    [Fact]
    public async Task Text_for_a_signature_facsimile_throws_and_leaves_the_structure()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var before = cache.Current;

        // A Signature facsimile that also carries ValueText is rejected, and Person(3) keeps no
        // facsimile afterwards.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => before.People[Sample.Person(3)].AddFacsimile(new SaveFacsimileDTO
        {
            PersonId = Sample.Person(3), ValueType = FacsimileValueType.Signature, ValueText = "А.С. Сидорова", Value = [1]
        }));

        Assert.Same(before, cache.Current);
        Assert.Empty(cache.Current.People[Sample.Person(3)].Facsimiles);
    }

    [Fact]
    public async Task A_facsimile_of_an_unknown_person_leaves_the_structure()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var before = cache.Current;

        // The call is made through Person(3), but the DTO names a freshly generated person id. It
        // is awaited without ThrowsAsync, so it must complete without error, and Assert.Same then
        // shows it did not replace Current.
        await before.People[Sample.Person(3)].AddFacsimile(new SaveFacsimileDTO
        {
            PersonId = Guid.NewGuid(), ValueType = FacsimileValueType.Signature, Value = [1]
        });

        Assert.Same(before, cache.Current);
    }

    [Fact]
    public async Task A_second_command_starts_from_the_first_ones_result()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var typeId = Guid.NewGuid();

        await cache.Current.RelationTypes.Create(new RelationTypeDTO { Id = typeId, Name = "Наставник" });
        // Issued through Current as it stands after the relation type was created. Both changes,
        // and the untouched sample substitution, are checked afterwards.
        await cache.Current.Substitutions.Remove(new RemoveSubstitutionDTO { SubstitutionId = Sample.Id(7, 2) });

        Assert.True(cache.Current.RelationTypes.Contains(typeId));
        Assert.False(cache.Current.Substitutions.Contains(Sample.Id(7, 2)));
        Assert.True(cache.Current.Substitutions.Contains(Sample.Id(7, 1)));
    }

    [Fact]
    public async Task Commands_run_together_and_with_a_refresh_keep_every_change()
    {
        using var services = Sample.Services();
        var cache = await Start(services);
        var org = cache.Current;

        // Both adds start from the same old snapshot and run concurrently. Both favorites must
        // appear in the end, so the second to finish must not overwrite the first.
        await Task.WhenAll(
            org.People[Sample.Person(5)].AddToFavorite(org.People[Sample.Person(6)]),
            org.People[Sample.Person(5)].AddToFavorite(org.People[Sample.Person(7)]));
        // A command raced against Refresh; the favorite unit it adds must still be present after
        // the refresh.
        await Task.WhenAll(cache.Current.People[Sample.Person(5)].AddToFavorite(cache.Current.OrgUnits[Sample.Unit(2)]), cache.Refresh());

        var person = cache.Current.People[Sample.Person(5)];
        // The ids are sorted because the two concurrent adds may finish in either order. The
        // expected list therefore assumes that the Guid of Person(6) sorts before that of
        // Person(7).
        Assert.Equal([Sample.Person(6), Sample.Person(7)], person.FavoritePeople.Select(x => x.Id).Order());
        Assert.Equal([Sample.Unit(2)], person.FavoriteOrgUnits.Select(x => x.Id));
    }
}
