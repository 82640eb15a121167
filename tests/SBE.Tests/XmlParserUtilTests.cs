/*
 * Checks that LoadXmlFile flattens a profile into lower-case keys joined by underscores, leaving
 * out the root element's name. For example, the Enable attribute of Surround under THX becomes
 * thx_surround_enable, the text of Surround becomes thx_surround, and the root's Name becomes
 * name.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace SBE.Tests
{
    public class XmlParserUtilTests
    {
        [Fact]
        public void ProfileXmlIsFlattenedIntoLowerCasePrefixedKeys()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<?xml version=\"1.0\"?>\n<Profile Name=\"Game\">\n  <THX>\n    <Surround Enable=\"1\">56.5</Surround>\n  </THX>\n  <Avatar>3</Avatar>\n</Profile>\n");
            Hashtable hash = new Hashtable();

            Assert.True(XmlParserUtil.LoadXmlFile(file, hash));
            Assert.Equal("Game", hash["name"]);
            Assert.Equal("1", hash["thx_surround_enable"]);
            Assert.Equal("56.5", hash["thx_surround"]);
            Assert.Equal("3", hash["avatar"]);
            File.Delete(file);
        }

        [Fact]
        public void CorruptedOrMissingFileIsRefused()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Profile Name=\"Game\"><THX><Surround>1</THX>");
            Hashtable hash = new Hashtable();

            // Malformed XML and a missing file both return false.
            Assert.False(XmlParserUtil.LoadXmlFile(file, hash));
            Assert.False(XmlParserUtil.LoadXmlFile(file + ".none", hash));
            File.Delete(file);
        }
    }
}
