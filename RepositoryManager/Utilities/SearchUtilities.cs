using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// Saved filters: one XML file each in the filters folder of the program's data folder.
    /// </summary>
    public static class SearchUtilities
    {
        private static readonly XmlSerializer m_serializer = new XmlSerializer(typeof(SerializedFilter));

        public static string FiltersFolder
        {
            get { return Path.Combine(Utility.DataFolder, "Filters"); }
        }

        /// <summary>
        /// The filter in that file, or null with the reason.
        /// </summary>
        public static SerializedFilter GetSearchFilter(string fileName, ref string strError)
        {
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    SerializedFilter filter = (SerializedFilter)m_serializer.Deserialize(stream);
                    filter.FileName = fileName;
                    return filter;
                }
            }
            catch (Exception ex)
            {
                strError = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Every saved filter that can be read, by name.
        /// </summary>
        public static List<object> GetSearchFilters()
        {
            List<object> filters = new List<object>();
            if (Directory.Exists(FiltersFolder))
            {
                string strError = "";
                filters.AddRange(Directory.GetFiles(FiltersFolder, "*.xml").Select(f => GetSearchFilter(f, ref strError))
                    .Where(f => f != null).OrderBy(f => f.FilterName));
            }
            return filters;
        }

        /// <summary>
        /// Saves filters under a name, in a new file or the file of that name.
        /// </summary>
        public static SerializedFilter SaveSearchFilter(string filterName, SearchFilters filters)
        {
            Directory.CreateDirectory(FiltersFolder);
            string safeName = string.Concat(filterName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            SerializedFilter filter = new SerializedFilter { FilterName = filterName, Filters = filters, FileName = Path.Combine(FiltersFolder, safeName + ".xml") };
            using (FileStream stream = File.Create(filter.FileName))
            {
                m_serializer.Serialize(stream, filter);
            }
            return filter;
        }

        public static void DeleteSearchFilter(SerializedFilter filter)
        {
            File.Delete(filter.FileName);
        }
    }
}
