/*
 * Builds a fixed set of 57 resource handles when the object is constructed and exposes each one as
 * a readonly field. The constructor first creates every handle from a name string looked up
 * through StringResolver.GetString. It then gathers the handles into a local array whose order
 * decides everything that follows. Three passes over that array give each handle its own default
 * string, then a measurement and a category that it shares with the rest of its group of 19. No
 * state is kept beyond the fields.
 */
using System;
using System.IO;
using System.Net;

/// <summary>
/// Sets up 57 named resource handles, each with a default, a measurement and a category.
/// </summary>
internal sealed class ThemeResources : ReflectiveModel
{
/// <summary>
/// Each of these fields is readonly, so it can only be assigned in the constructor below. The
/// numbers in their names follow declaration order, not the order in which the handles are created
/// or grouped.
/// </summary>
public readonly ResourceHandle2 ResourceSlot01;
public readonly ResourceHandle2 ResourceSlot02;
public readonly ResourceHandle2 ResourceSlot03;
public readonly ResourceHandle2 ResourceSlot04;
public readonly ResourceHandle2 ResourceSlot05;
public readonly ResourceHandle2 ResourceSlot06;
public readonly ResourceHandle2 ResourceSlot07;
public readonly ResourceHandle2 ResourceSlot08;
public readonly ResourceHandle2 ResourceSlot09;
public readonly ResourceHandle2 ResourceSlot10;
public readonly ResourceHandle2 ResourceSlot11;
public readonly ResourceHandle2 ResourceSlot12;
public readonly ResourceHandle2 ResourceSlot13;
public readonly ResourceHandle2 ResourceSlot14;
public readonly ResourceHandle2 ResourceSlot15;
public readonly ResourceHandle2 ResourceSlot16;
public readonly ResourceHandle2 ResourceSlot17;
public readonly ResourceHandle2 ResourceSlot18;
public readonly ResourceHandle2 ResourceSlot19;
public readonly ResourceHandle2 ResourceSlot20;
public readonly ResourceHandle2 ResourceSlot21;
public readonly ResourceHandle2 ResourceSlot22;
public readonly ResourceHandle2 ResourceSlot23;
public readonly ResourceHandle2 ResourceSlot24;
public readonly ResourceHandle2 ResourceSlot25;
public readonly ResourceHandle2 ResourceSlot26;
public readonly ResourceHandle2 ResourceSlot27;
public readonly ResourceHandle2 ResourceSlot28;
public readonly ResourceHandle2 ResourceSlot29;
public readonly ResourceHandle2 ResourceSlot30;
public readonly ResourceHandle2 ResourceSlot31;
public readonly ResourceHandle2 ResourceSlot32;
public readonly ResourceHandle2 ResourceSlot33;
public readonly ResourceHandle2 ResourceSlot34;
public readonly ResourceHandle2 ResourceSlot35;
public readonly ResourceHandle2 ResourceSlot36;
public readonly ResourceHandle2 ResourceSlot37;
public readonly ResourceHandle2 ResourceSlot38;
public readonly ResourceHandle2 ResourceSlot39;
public readonly ResourceHandle2 ResourceSlot40;
public readonly ResourceHandle2 ResourceSlot41;
public readonly ResourceHandle2 ResourceSlot42;
public readonly ResourceHandle2 ResourceSlot43;
public readonly ResourceHandle2 ResourceSlot44;
public readonly ResourceHandle2 ResourceSlot45;
public readonly ResourceHandle2 ResourceSlot46;
public readonly ResourceHandle2 ResourceSlot47;
public readonly ResourceHandle2 ResourceSlot48;
public readonly ResourceHandle2 ResourceSlot49;
public readonly ResourceHandle2 ResourceSlot50;
public readonly ResourceHandle2 ResourceSlot51;
public readonly ResourceHandle2 ResourceSlot52;
public readonly ResourceHandle2 ResourceSlot53;
public readonly ResourceHandle2 ResourceSlot54;
public readonly ResourceHandle2 ResourceSlot55;
public readonly ResourceHandle2 ResourceSlot56;
public readonly ResourceHandle2 ResourceSlot57;

/// <summary>
/// Runs in four stages: create all handles, list them in a fixed order, then apply defaults,
/// measurements and categories in three separate loops. Because the loops are separate, every slot
/// has its default before any slot gets a measurement, and every slot has a measurement before any
/// slot gets a category.
/// </summary>
public ThemeResources()
  {
// Creation starts at slot 39 so that it follows the same order as the slots array. Every handle is
// made the same way: only the name id differs, and null and -1 are passed for the other two
// arguments.
this.ResourceSlot39 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490153506), null, -1);
this.ResourceSlot40 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490154398), null, -1);
this.ResourceSlot41 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490154254), null, -1);
this.ResourceSlot42 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490154217), null, -1);
this.ResourceSlot43 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490154052), null, -1);
this.ResourceSlot44 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490154047), null, -1);
this.ResourceSlot45 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156957), null, -1);
this.ResourceSlot46 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156921), null, -1);
this.ResourceSlot47 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156759), null, -1);
this.ResourceSlot48 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156725), null, -1);
this.ResourceSlot49 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156563), null, -1);
this.ResourceSlot50 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490157553), null, -1);
this.ResourceSlot51 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490157423), null, -1);
this.ResourceSlot52 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490157279), null, -1);
this.ResourceSlot53 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490157243), null, -1);
this.ResourceSlot54 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490157099), null, -1);
this.ResourceSlot55 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155913), null, -1);
this.ResourceSlot56 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155897), null, -1);
this.ResourceSlot57 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155733), null, -1);
// Slots 01 to 19 sit at indexes 19 to 37 of the slots array, so they all take measurement and
// category entry 1.
this.ResourceSlot01 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155589), null, -1);
this.ResourceSlot02 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155554), null, -1);
this.ResourceSlot03 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156435), null, -1);
this.ResourceSlot04 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156303), null, -1);
this.ResourceSlot05 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156267), null, -1);
this.ResourceSlot06 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156103), null, -1);
this.ResourceSlot07 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156070), null, -1);
this.ResourceSlot08 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150787), null, -1);
this.ResourceSlot09 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150754), null, -1);
this.ResourceSlot10 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150593), null, -1);
this.ResourceSlot11 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150560), null, -1);
this.ResourceSlot12 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150431), null, -1);
this.ResourceSlot13 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151422), null, -1);
this.ResourceSlot14 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151279), null, -1);
this.ResourceSlot15 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151116), null, -1);
this.ResourceSlot16 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151101), null, -1);
this.ResourceSlot17 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150940), null, -1);
this.ResourceSlot18 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490149773), null, -1);
this.ResourceSlot19 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490149738), null, -1);
// Slots 20 to 38 are created from the same name ids as slots 01 to 19, in the same order, so
// Slot20 and Slot01 share a name. They sit at indexes 38 to 56 and therefore take entry 2, so each
// such pair differs in measurement and category.
this.ResourceSlot20 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155589), null, -1);
this.ResourceSlot21 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490155554), null, -1);
this.ResourceSlot22 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156435), null, -1);
this.ResourceSlot23 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156303), null, -1);
this.ResourceSlot24 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156267), null, -1);
this.ResourceSlot25 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156103), null, -1);
this.ResourceSlot26 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490156070), null, -1);
this.ResourceSlot27 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150787), null, -1);
this.ResourceSlot28 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150754), null, -1);
this.ResourceSlot29 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150593), null, -1);
this.ResourceSlot30 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150560), null, -1);
this.ResourceSlot31 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150431), null, -1);
this.ResourceSlot32 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151422), null, -1);
this.ResourceSlot33 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151279), null, -1);
this.ResourceSlot34 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151116), null, -1);
this.ResourceSlot35 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490151101), null, -1);
this.ResourceSlot36 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490150940), null, -1);
this.ResourceSlot37 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490149773), null, -1);
this.ResourceSlot38 = ResourceHandle2.CreateExtendedProperty(StringResolver.GetString(1490149738), null, -1);

// The order here fixes the order of defaultIds and how slots fall into groups. Slots 39 to 57 come
// first, then 01 to 19, then 20 to 38.
ResourceHandle2[] slots =
    {
this.ResourceSlot39, this.ResourceSlot40, this.ResourceSlot41, this.ResourceSlot42, this.ResourceSlot43,
this.ResourceSlot44, this.ResourceSlot45, this.ResourceSlot46, this.ResourceSlot47, this.ResourceSlot48,
this.ResourceSlot49, this.ResourceSlot50, this.ResourceSlot51, this.ResourceSlot52, this.ResourceSlot53,
this.ResourceSlot54, this.ResourceSlot55, this.ResourceSlot56, this.ResourceSlot57,
this.ResourceSlot01, this.ResourceSlot02, this.ResourceSlot03, this.ResourceSlot04, this.ResourceSlot05,
this.ResourceSlot06, this.ResourceSlot07, this.ResourceSlot08, this.ResourceSlot09, this.ResourceSlot10,
this.ResourceSlot11, this.ResourceSlot12, this.ResourceSlot13, this.ResourceSlot14, this.ResourceSlot15,
this.ResourceSlot16, this.ResourceSlot17, this.ResourceSlot18, this.ResourceSlot19,
this.ResourceSlot20, this.ResourceSlot21, this.ResourceSlot22, this.ResourceSlot23, this.ResourceSlot24,
this.ResourceSlot25, this.ResourceSlot26, this.ResourceSlot27, this.ResourceSlot28, this.ResourceSlot29,
this.ResourceSlot30, this.ResourceSlot31, this.ResourceSlot32, this.ResourceSlot33, this.ResourceSlot34,
this.ResourceSlot35, this.ResourceSlot36, this.ResourceSlot37, this.ResourceSlot38
    };

// Holds one id per slot, matched by position to the slots array rather than to the field numbers:
// entry 0 is the default for Slot39 and entry 19 is the default for Slot01. Its length must stay
// equal to the number of slots, or the first loop reads past its end.
int[] defaultIds =
    {
1490149595, 1490149608, 1490149620, 1490149504, 1490149548, 1490149560, 1490149444, 1490149456, 1490149500, 1490149384,
1490149396, 1490149408, 1490150349, 1490150362, 1490150375, 1490150388, 1490150273, 1490150318, 1490150331,
1490150216, 1490150252, 1490150159, 1490150162, 1490150197, 1490150104, 1490150139, 1490150046, 1490150049, 1490149956,
1490149991, 1490149898, 1490149934, 1490149938, 1490152918, 1490152954, 1490152862, 1490152866, 1490152774,
1490152810, 1490152718, 1490152721, 1490152756, 1490152663, 1490152698, 1490152605, 1490152608, 1490152515, 1490152550,
1490152457, 1490152492, 1490152496, 1490153428, 1490153464, 1490153372, 1490153376, 1490153284, 1490153320
    };

// Entry 0 serves slots 39 to 57, entry 1 serves slots 01 to 19 and entry 2 serves slots 20 to 38.
int[] measurementIds = { 1490326255, 1490325772, 1490325785 };
// Grouped the same way as measurementIds and indexed by the same expression, so a slot's category
// always comes from the same position as its measurement.
int[] categoryIds = { 1490329157, 1490328680, 1490153228 };
// Each group of 19 slots shares one measurement and one category. Index i uses entry i / 19, so
// index 0 uses entry 0, index 19 uses entry 1 and index 56 uses entry 2. Adding a slot without
// growing these arrays overflows their index.
const int GroupSize = 19;

// Every handle receives its default string here, looked up once per slot from defaultIds at the
// same index.
for (int i = 0; i < slots.Length; i++)
    {
// Construction receives the resolved string, not the id, so every id lookup for this class happens
// inside this constructor.
slots[i].Construction(StringResolver.GetString(defaultIds[i]));
    }

// For example, i = 25 points at Slot07, and 25 / 19 = 1, so that slot takes measurementIds[1].
for (int i = 0; i < slots.Length; i++)
    {
// Extensible() is called again in each of the last two loops rather than being stored in a local,
// so each pass reaches the handle's extension through its own call.
slots[i].Extensible().SetMeasurement(StringResolver.GetString(measurementIds[i / GroupSize]));
    }

// The category is written through GetCivil() on the extension. Because this loop uses the same i /
// GroupSize index as the measurement loop, a slot's measurement and category are always taken from
// the same group.
for (int i = 0; i < slots.Length; i++)
    {
// Integer division means i = 37 gives 1 and i = 38 gives 2, so the switch between the last two
// groups falls exactly between Slot19 and Slot20.
slots[i].Extensible().GetCivil().SetValue(StringResolver.GetString(categoryIds[i / GroupSize]));
    }
  }
}

