/*
 * Checks that CopyObject copies members with matching names between unrelated types into the
 * object the reference already points to. It must leave the target unchanged when the source is
 * null.
 */
using TalriTra;
using Xunit;

namespace Tests.TalriTra
{
    public class CopyableObjectTests
    {
        public class ALARMPATH { public ushort ID; public string Name { get; set; } public double Limit; }

        public class ALARMPATH_Notifyable
        {
            public ushort ID { get; set; }
            public string Name { get; set; }
            public float Limit { get; set; }
            public bool IsNone { get; set; }
        }

        [Fact]
        public void CopyObject_copies_same_named_members_into_the_existing_target_across_types()
        {
            var n = new ALARMPATH_Notifyable { IsNone = true, Limit = 1 };
            var bound = n;
            new ALARMPATH { ID = 7, Name = "A", Limit = 2 }.CopyObject(ref n);
            Assert.Same(bound, n);
            // Limit keeps 1 although the source holds 2, because a double field is not copied into
            // the float property of the same name. IsNone has no source member, so it is kept.
            Assert.Equal((7, "A", 1f, true), (n.ID, n.Name, n.Limit, n.IsNone));

            var p = new ALARMPATH();
            CopyableObject.CopyObject(n, ref p);
            Assert.Equal((7, "A"), (p.ID, p.Name));

            CopyableObject.CopyObject(null, ref p);
            Assert.Equal(7, p.ID);
        }
    }
}
