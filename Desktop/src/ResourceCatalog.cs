/// <summary>
/// Each handle passes through three stages in a fixed order: creation, naming, then one more label
/// through GetGeographicPart().GetGeodeticDatum().SetDatumName. Every handle is created before any is named, so a later stage only ever
/// works on handles that already exist.
/// </summary>
internal sealed class ResourceCatalog : ReflectiveModel {
    /// <summary>
    /// The constructor holds all of this class's behaviour: it builds all 76 handles, then labels
    /// every one except Handle46 in two further passes. Because the fields are readonly, only this
    /// constructor can assign them. The label calls act on the objects behind the references and
    /// never reassign the fields. An exception from any call ends construction at that point, and
    /// the caller gets no instance.
    /// </summary>
    public ResourceCatalog() {
        // Many handles share a creation key. Each lookup still goes to its own field, so no handle
        // stands in for another. Every creation passes null and -1 as the two trailing arguments.
        this.Handle01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // Handle01's creation key, 1490336333, is the most used in this pass. It builds 23
        // handles: Handle01, 03, 08, 09, 12, 19, 28, 29, 31, 32, 33, 36, 38, 44, 47, 49, 52, 53,
        // 55, 61, 62, 72 and 74. Handle02's key, 1490336353, is used by only one other handle,
        // Handle60.
        this.Handle02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336353), null, -1);
        this.Handle03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // Key 1490336291 is used by exactly two handles, Handle04 and Handle63.
        this.Handle04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        // Key 1490331096 is the second most common and builds 18 handles: Handle05, 10, 14, 16,
        // 17, 18, 20, 26, 34, 39, 41, 42, 46, 56, 64, 69, 71 and 76. Handle46 is among them, so
        // its creation key does not set it apart from handles that are labelled later.
        this.Handle05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Key 1490331032 builds ten handles: Handle06, 11, 21, 23, 24, 25, 37, 43, 57 and 65.
        this.Handle06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        // Key 1490330958 is used twice, by Handle07 and by Handle13.
        this.Handle07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330958), null, -1);
        this.Handle08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330958), null, -1);
        this.Handle14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Handle16 is created before Handle15, and the naming and label stages keep that same
        // order. Calls are in call order, not field order, so renumbering the fields would not
        // change what runs first.
        this.Handle16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Handle15's key, 1490330892, appears once more, for Handle70. Both are the later member
        // of a swapped pair, and in both pairs the earlier member (Handle16 or Handle71) is built
        // from 1490331096, so the two pairs are created alike.
        this.Handle15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330892), null, -1);
        this.Handle17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle18 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle19 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle20 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle21 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        // Key 1490330838 builds three handles: Handle22, Handle58 and Handle68.
        this.Handle22 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330838), null, -1);
        this.Handle23 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle24 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle25 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle26 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Key 1490330761 builds four handles: Handle27, Handle45, Handle48 and Handle75.
        this.Handle27 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330761), null, -1);
        this.Handle28 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle29 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // No other handle uses Handle30's key, 1490330814, and the same holds for Handle40's key,
        // 1490330631.
        this.Handle30 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330814), null, -1);
        this.Handle31 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle32 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle33 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle34 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Key 1490330707 builds Handle35, Handle51 and Handle67.
        this.Handle35 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330707), null, -1);
        this.Handle36 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle37 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle38 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle39 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle40 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330631), null, -1);
        this.Handle41 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle42 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle43 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle44 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle45 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330761), null, -1);
        this.Handle46 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle47 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle48 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330761), null, -1);
        this.Handle49 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // Key 1490330683 is used by Handle50 and, near the end of the pass, by Handle73.
        this.Handle50 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330683), null, -1);
        this.Handle51 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330707), null, -1);
        this.Handle52 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // Handle54 comes before Handle53 here and in both later stages. Handle74 before Handle73
        // and Handle71 before Handle70 follow the same pattern.
        this.Handle54 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331641), null, -1);
        // In this swapped pair, only Handle54 has a key used nowhere else in creation; Handle53
        // takes the common 1490336333.
        this.Handle53 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle55 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle56 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle57 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle58 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330838), null, -1);
        // Handle59's key, 1490331576, is used by no other handle, and neither is Handle66's
        // 1490331498 or Handle54's 1490331641.
        this.Handle59 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331576), null, -1);
        this.Handle60 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336353), null, -1);
        this.Handle61 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle62 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle63 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336291), null, -1);
        this.Handle64 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle65 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331032), null, -1);
        this.Handle66 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331498), null, -1);
        this.Handle67 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330707), null, -1);
        this.Handle68 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330838), null, -1);
        this.Handle69 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        this.Handle71 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Handle71 and Handle70 repeat Handle16 and Handle15 exactly: 1490331096 for the handle
        // created first and 1490330892 for the one created after it.
        this.Handle70 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330892), null, -1);
        this.Handle72 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        this.Handle74 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490336333), null, -1);
        // In this third swapped pair, Handle74 is created first and takes the common 1490336333,
        // while Handle73 takes 1490330683, Handle50's key. So this pair is not built like the
        // Handle16/Handle15 pair.
        this.Handle73 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330683), null, -1);
        this.Handle75 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490330761), null, -1);
        // Handle76 ends the creation pass. Every field has to be assigned before the naming pass
        // starts, because until then a readonly reference field still holds null and the calls
        // below would have no object to act on.
        this.Handle76 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490331096), null, -1);
        // Each handle gets one key that is passed both to AssignName and to SetSystemName on the object from GetGeographicPart().
        // Keep the two calls paired with the same key, or the handle and its GetGeographicPart() object will
        // carry different labels.
        this.Handle01.AssignName(StringResolver.GetString(1490331434));
        // In every pair, the handle's AssignName runs first and its part's SetSystemName runs
        // right after it, with no other handle's call in between. No two handles share a naming
        // key, and no naming key appears in the creation or datum pass.
        this.Handle01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331434));
        this.Handle02.AssignName(StringResolver.GetString(1490331443));
        this.Handle02.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331443));
        this.Handle03.AssignName(StringResolver.GetString(1490331331));
        this.Handle03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331331));
        this.Handle04.AssignName(StringResolver.GetString(1490331345));
        this.Handle04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331345));
        this.Handle05.AssignName(StringResolver.GetString(1490331391));
        this.Handle05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331391));
        this.Handle06.AssignName(StringResolver.GetString(1490331278));
        // GetGeographicPart() is called anew for each SetSystemName, and again for each handle in
        // the datum pass; nothing in this constructor keeps the returned object from one call to
        // the next.
        this.Handle06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331278));
        this.Handle07.AssignName(StringResolver.GetString(1490331284));
        this.Handle07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331284));
        this.Handle08.AssignName(StringResolver.GetString(1490331297));
        this.Handle08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331297));
        this.Handle09.AssignName(StringResolver.GetString(1490331214));
        this.Handle09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331214));
        this.Handle10.AssignName(StringResolver.GetString(1490331227));
        this.Handle10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331227));
        this.Handle11.AssignName(StringResolver.GetString(1490331240));
        this.Handle11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331240));
        this.Handle12.AssignName(StringResolver.GetString(1490331255));
        this.Handle12.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331255));
        this.Handle13.AssignName(StringResolver.GetString(1490331140));
        this.Handle13.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331140));
        this.Handle14.AssignName(StringResolver.GetString(1490331157));
        this.Handle14.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331157));
        this.Handle16.AssignName(StringResolver.GetString(1490331170));
        // Handle16 is named ahead of Handle15, the same order in which they were created, even
        // though the field declarations list Handle15 first.
        this.Handle16.GetGeographicPart().SetSystemName(StringResolver.GetString(1490331170));
        this.Handle15.AssignName(StringResolver.GetString(1490330056));
        this.Handle15.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330056));
        this.Handle17.AssignName(StringResolver.GetString(1490330095));
        this.Handle17.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330095));
        this.Handle18.AssignName(StringResolver.GetString(1490330104));
        this.Handle18.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330104));
        this.Handle19.AssignName(StringResolver.GetString(1490329984));
        this.Handle19.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329984));
        this.Handle20.AssignName(StringResolver.GetString(1490330031));
        // Nothing here catches exceptions. If AssignName or SetSystemName throws for one handle,
        // the handles after it in this pass stay unnamed and the datum pass never runs.
        this.Handle20.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330031));
        this.Handle21.AssignName(StringResolver.GetString(1490330046));
        this.Handle21.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330046));
        this.Handle22.AssignName(StringResolver.GetString(1490329928));
        this.Handle22.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329928));
        this.Handle23.AssignName(StringResolver.GetString(1490329939));
        this.Handle23.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329939));
        this.Handle24.AssignName(StringResolver.GetString(1490329982));
        this.Handle24.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329982));
        this.Handle25.AssignName(StringResolver.GetString(1490329862));
        this.Handle25.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329862));
        this.Handle26.AssignName(StringResolver.GetString(1490329889));
        this.Handle26.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329889));
        this.Handle27.AssignName(StringResolver.GetString(1490329904));
        this.Handle27.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329904));
        this.Handle28.AssignName(StringResolver.GetString(1490329810));
        this.Handle28.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329810));
        this.Handle29.AssignName(StringResolver.GetString(1490329855));
        this.Handle29.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329855));
        this.Handle30.AssignName(StringResolver.GetString(1490329730));
        // No line in this pass passes one call's result to another handle's call. Order inside the
        // pass therefore matters only for which handles have been labelled when a call throws.
        this.Handle30.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329730));
        this.Handle31.AssignName(StringResolver.GetString(1490329745));
        this.Handle31.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329745));
        this.Handle32.AssignName(StringResolver.GetString(1490329760));
        this.Handle32.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329760));
        this.Handle33.AssignName(StringResolver.GetString(1490329673));
        this.Handle33.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329673));
        this.Handle34.AssignName(StringResolver.GetString(1490329682));
        this.Handle34.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329682));
        this.Handle35.AssignName(StringResolver.GetString(1490329699));
        this.Handle35.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329699));
        this.Handle36.AssignName(StringResolver.GetString(1490329615));
        this.Handle36.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329615));
        this.Handle37.AssignName(StringResolver.GetString(1490329627));
        this.Handle37.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329627));
        this.Handle38.AssignName(StringResolver.GetString(1490329636));
        this.Handle38.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329636));
        this.Handle39.AssignName(StringResolver.GetString(1490329651));
        this.Handle39.GetGeographicPart().SetSystemName(StringResolver.GetString(1490329651));
        this.Handle40.AssignName(StringResolver.GetString(1490330589));
        this.Handle40.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330589));
        this.Handle41.AssignName(StringResolver.GetString(1490330603));
        this.Handle41.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330603));
        this.Handle42.AssignName(StringResolver.GetString(1490330616));
        this.Handle42.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330616));
        this.Handle43.AssignName(StringResolver.GetString(1490330526));
        this.Handle43.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330526));
        this.Handle44.AssignName(StringResolver.GetString(1490330533));
        this.Handle44.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330533));
        this.Handle45.AssignName(StringResolver.GetString(1490330549));
        this.Handle45.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330549));
        // Handle46 has no call in this stage or the next one. After construction it holds only
        // what FromProj4String returned.
        this.Handle47.AssignName(StringResolver.GetString(1490330436));
        // Handle47 is built from the common creation key 1490336333, but like every handle in this
        // pass it has a naming key of its own, 1490330436.
        this.Handle47.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330436));
        this.Handle48.AssignName(StringResolver.GetString(1490330477));
        this.Handle48.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330477));
        this.Handle49.AssignName(StringResolver.GetString(1490330495));
        this.Handle49.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330495));
        this.Handle50.AssignName(StringResolver.GetString(1490330372));
        this.Handle50.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330372));
        this.Handle51.AssignName(StringResolver.GetString(1490330403));
        this.Handle51.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330403));
        this.Handle52.AssignName(StringResolver.GetString(1490330316));
        this.Handle52.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330316));
        this.Handle54.AssignName(StringResolver.GetString(1490330333));
        // Handle54's naming key, 1490330333, differs in one digit from the frequent creation key
        // 1490336333. They are separate keys, so a slip between them changes which string is
        // fetched.
        this.Handle54.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330333));
        this.Handle53.AssignName(StringResolver.GetString(1490330340));
        this.Handle53.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330340));
        this.Handle55.AssignName(StringResolver.GetString(1490330353));
        this.Handle55.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330353));
        this.Handle56.AssignName(StringResolver.GetString(1490330270));
        this.Handle56.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330270));
        this.Handle57.AssignName(StringResolver.GetString(1490330279));
        this.Handle57.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330279));
        this.Handle58.AssignName(StringResolver.GetString(1490330295));
        this.Handle58.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330295));
        this.Handle59.AssignName(StringResolver.GetString(1490330178));
        this.Handle59.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330178));
        this.Handle60.AssignName(StringResolver.GetString(1490330221));
        // Handle60 shares its creation key with Handle02, but each has a naming key of its own:
        // 1490330221 for Handle60 and 1490331443 for Handle02.
        this.Handle60.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330221));
        this.Handle61.AssignName(StringResolver.GetString(1490330225));
        this.Handle61.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330225));
        this.Handle62.AssignName(StringResolver.GetString(1490330133));
        this.Handle62.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330133));
        this.Handle63.AssignName(StringResolver.GetString(1490330169));
        this.Handle63.GetGeographicPart().SetSystemName(StringResolver.GetString(1490330169));
        this.Handle64.AssignName(StringResolver.GetString(1490333123));
        this.Handle64.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333123));
        this.Handle65.AssignName(StringResolver.GetString(1490333139));
        this.Handle65.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333139));
        this.Handle66.AssignName(StringResolver.GetString(1490333177));
        this.Handle66.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333177));
        this.Handle67.AssignName(StringResolver.GetString(1490333081));
        this.Handle67.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333081));
        this.Handle68.AssignName(StringResolver.GetString(1490333098));
        this.Handle68.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333098));
        this.Handle69.AssignName(StringResolver.GetString(1490333005));
        this.Handle69.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333005));
        this.Handle71.AssignName(StringResolver.GetString(1490333015));
        // Handle71 is named before Handle70, following creation order. Handle69, named just before
        // them, gets the same datum key as both in the next pass.
        this.Handle71.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333015));
        this.Handle70.AssignName(StringResolver.GetString(1490333050));
        this.Handle70.GetGeographicPart().SetSystemName(StringResolver.GetString(1490333050));
        this.Handle72.AssignName(StringResolver.GetString(1490332958));
        this.Handle72.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332958));
        this.Handle74.AssignName(StringResolver.GetString(1490332961));
        // Handle74 is named before Handle73, again in the order they were created.
        this.Handle74.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332961));
        this.Handle73.AssignName(StringResolver.GetString(1490332893));
        this.Handle73.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332893));
        this.Handle75.AssignName(StringResolver.GetString(1490332922));
        this.Handle75.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332922));
        this.Handle76.AssignName(StringResolver.GetString(1490332801));
        // Handle76's pair closes the naming pass; the datum pass starts only after every naming
        // call has returned.
        this.Handle76.GetGeographicPart().SetSystemName(StringResolver.GetString(1490332801));
        // The last stage fetches GetGeographicPart().GetGeodeticDatum() again for each handle and calls SetDatumName on it. Some keys
        // repeat, so several handles end up with the same SetDatumName label, for example Handle14,
        // Handle16 and Handle15.
        this.Handle01.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332818));
        // This pass visits the handles in the same order as the two passes before it, swapped
        // pairs included, and again skips Handle46. Each line calls GetGeographicPart() and
        // GetGeodeticDatum() before SetDatumName, so an exception from either getter stops the
        // pass at that handle, just as one from SetDatumName would. Six groups of handles share a
        // datum key: Handle14/16/15, Handle41/42, Handle49/50, Handle65/66, Handle69/71/70 and
        // Handle72/74/73.
        this.Handle02.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332861));
        this.Handle03.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332751));
        this.Handle04.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332767));
        this.Handle05.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332783));
        // Handle04 and Handle06 take neighbouring keys, 1490332767 and 1490332768. These are
        // distinct keys, so the two handles get separate datum labels.
        this.Handle06.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332768));
        this.Handle07.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332680));
        this.Handle08.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332695));
        this.Handle09.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332710));
        this.Handle10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332725));
        this.Handle11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333636));
        this.Handle12.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333653));
        this.Handle13.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333668));
        this.Handle14.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333687));
        this.Handle16.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333687));
        // Handle14, Handle16 and Handle15 were built from 1490331096, 1490331096 and 1490330892 in
        // turn.
        this.Handle15.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333687));
        this.Handle17.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333574));
        this.Handle18.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333585));
        this.Handle19.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333627));
        this.Handle20.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333516));
        this.Handle21.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333533));
        this.Handle22.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333545));
        this.Handle23.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333558));
        this.Handle24.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333443));
        this.Handle25.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333485));
        this.Handle26.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333488));
        this.Handle27.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333377));
        this.Handle28.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333413));
        this.Handle29.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333428));
        this.Handle30.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333337));
        this.Handle31.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333346));
        this.Handle32.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333363));
        this.Handle33.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333278));
        this.Handle34.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333289));
        this.Handle35.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333308));
        this.Handle36.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333194));
        this.Handle37.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333208));
        this.Handle38.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333219));
        this.Handle39.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490333236));
        this.Handle40.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332096));
        this.Handle41.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332112));
        // Handle41 and Handle42 share both their creation key, 1490331096, and this datum key,
        // 1490332112; only their naming keys differ.
        this.Handle42.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332112));
        this.Handle43.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332159));
        this.Handle44.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332040));
        this.Handle45.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332058));
        this.Handle47.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332075));
        this.Handle48.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332086));
        this.Handle49.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331978));
        // Handle49 and Handle50 share datum key 1490331978, although they were built from
        // different creation keys (1490336333 and 1490330683).
        this.Handle50.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331978));
        this.Handle51.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331985));
        this.Handle52.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332028));
        this.Handle54.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331919));
        // Handle54 and Handle53 are the only swapped pair whose datum keys differ: 1490331919 for
        // Handle54 and 1490331928 for Handle53.
        this.Handle53.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331928));
        this.Handle55.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331943));
        this.Handle56.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331958));
        this.Handle57.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331841));
        this.Handle58.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331859));
        this.Handle59.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331872));
        this.Handle60.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331789));
        this.Handle61.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331795));
        this.Handle62.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331833));
        this.Handle63.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331743));
        this.Handle64.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331755));
        this.Handle65.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331773));
        // Handle65 and Handle66 share datum key 1490331773 but were built from different creation
        // keys, 1490331032 and 1490331498, and no other handle uses Handle66's creation key.
        this.Handle66.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331773));
        this.Handle67.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331653));
        this.Handle68.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331672));
        this.Handle69.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331709));
        this.Handle71.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331709));
        // Handle69, Handle71 and Handle70 share datum key 1490331709. They were built from the
        // same three creation keys as Handle14, Handle16 and Handle15, so the two groups are set
        // up alike apart from their naming and datum keys.
        this.Handle70.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490331709));
        this.Handle72.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332617));
        this.Handle74.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332617));
        // Handle72, Handle74 and Handle73 share 1490332617. Unlike the other two groups of three,
        // their creation keys are 1490336333, 1490336333 and 1490330683.
        this.Handle73.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332617));
        this.Handle75.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332654));
        // Handle76 ends the datum pass and the constructor. By now 75 of the 76 handles have had
        // AssignName, SetSystemName and SetDatumName called on them, and no field can be
        // reassigned.
        this.Handle76.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490332663));
    }
    
    /// <summary>
    /// Each field is public and readonly: outside code can read a handle but can never reassign it
    /// after construction. readonly protects only the reference, so the methods the constructor
    /// called on each handle can still be called from outside.
    /// </summary>
    public readonly ResourceHandle2 Handle01;
    
    public readonly ResourceHandle2 Handle02;
    
    public readonly ResourceHandle2 Handle03;
    
    public readonly ResourceHandle2 Handle04;
    
    public readonly ResourceHandle2 Handle05;
    
    public readonly ResourceHandle2 Handle06;
    
    public readonly ResourceHandle2 Handle07;
    
    public readonly ResourceHandle2 Handle08;
    
    public readonly ResourceHandle2 Handle09;
    
    public readonly ResourceHandle2 Handle10;
    
    public readonly ResourceHandle2 Handle11;
    
    public readonly ResourceHandle2 Handle12;
    
    public readonly ResourceHandle2 Handle13;
    
    public readonly ResourceHandle2 Handle14;
    
    /// <summary>
    /// Handle15 is declared before Handle16, but the constructor creates and labels Handle16 first;
    /// declaration order here has no effect on that.
    /// </summary>
    public readonly ResourceHandle2 Handle15;
    
    public readonly ResourceHandle2 Handle16;
    
    public readonly ResourceHandle2 Handle17;
    
    public readonly ResourceHandle2 Handle18;
    
    public readonly ResourceHandle2 Handle19;
    
    public readonly ResourceHandle2 Handle20;
    
    public readonly ResourceHandle2 Handle21;
    
    public readonly ResourceHandle2 Handle22;
    
    public readonly ResourceHandle2 Handle23;
    
    public readonly ResourceHandle2 Handle24;
    
    public readonly ResourceHandle2 Handle25;
    
    public readonly ResourceHandle2 Handle26;
    
    public readonly ResourceHandle2 Handle27;
    
    public readonly ResourceHandle2 Handle28;
    
    public readonly ResourceHandle2 Handle29;
    
    public readonly ResourceHandle2 Handle30;
    
    public readonly ResourceHandle2 Handle31;
    
    public readonly ResourceHandle2 Handle32;
    
    public readonly ResourceHandle2 Handle33;
    
    public readonly ResourceHandle2 Handle34;
    
    public readonly ResourceHandle2 Handle35;
    
    public readonly ResourceHandle2 Handle36;
    
    public readonly ResourceHandle2 Handle37;
    
    public readonly ResourceHandle2 Handle38;
    
    public readonly ResourceHandle2 Handle39;
    
    public readonly ResourceHandle2 Handle40;
    
    public readonly ResourceHandle2 Handle41;
    
    public readonly ResourceHandle2 Handle42;
    
    public readonly ResourceHandle2 Handle43;
    
    public readonly ResourceHandle2 Handle44;
    
    public readonly ResourceHandle2 Handle45;
    
    /// <summary>
    /// Handle46 is assigned once in the constructor like the other fields. It is the only field
    /// whose object receives no label calls, so its state differs from its neighbours'.
    /// </summary>
    public readonly ResourceHandle2 Handle46;
    
    public readonly ResourceHandle2 Handle47;
    
    public readonly ResourceHandle2 Handle48;
    
    public readonly ResourceHandle2 Handle49;
    
    public readonly ResourceHandle2 Handle50;
    
    public readonly ResourceHandle2 Handle51;
    
    public readonly ResourceHandle2 Handle52;
    
    /// <summary>
    /// Handle53 is declared before Handle54, but it comes after Handle54 in all three constructor
    /// passes.
    /// </summary>
    public readonly ResourceHandle2 Handle53;
    
    public readonly ResourceHandle2 Handle54;
    
    public readonly ResourceHandle2 Handle55;
    
    public readonly ResourceHandle2 Handle56;
    
    public readonly ResourceHandle2 Handle57;
    
    public readonly ResourceHandle2 Handle58;
    
    public readonly ResourceHandle2 Handle59;
    
    public readonly ResourceHandle2 Handle60;
    
    public readonly ResourceHandle2 Handle61;
    
    public readonly ResourceHandle2 Handle62;
    
    public readonly ResourceHandle2 Handle63;
    
    public readonly ResourceHandle2 Handle64;
    
    public readonly ResourceHandle2 Handle65;
    
    public readonly ResourceHandle2 Handle66;
    
    public readonly ResourceHandle2 Handle67;
    
    public readonly ResourceHandle2 Handle68;
    
    public readonly ResourceHandle2 Handle69;
    
    /// <summary>
    /// Handle70 is declared before Handle71, the reverse of the constructor's order, and the same
    /// holds for Handle73 and Handle74 below.
    /// </summary>
    public readonly ResourceHandle2 Handle70;
    
    public readonly ResourceHandle2 Handle71;
    
    public readonly ResourceHandle2 Handle72;
    
    public readonly ResourceHandle2 Handle73;
    
    public readonly ResourceHandle2 Handle74;
    
    public readonly ResourceHandle2 Handle75;
    
    /// <summary>
    /// Handle76 is last both in declaration order and in every constructor pass, so the two orders
    /// agree at the end despite the swaps earlier.
    /// </summary>
    public readonly ResourceHandle2 Handle76;
}
