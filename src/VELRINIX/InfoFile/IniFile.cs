using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Drawing;

namespace VELRINIX.InfoFile
{
    //파일 구조
    //[section]
    //key = value

    //키 데이터
    internal class KeyData
    {
        //Private 변수 선언 영역
        private string m_name;
        /// <summary>
        /// This is one key = value pair. An empty value counts as not set (Valid) and is left out
        /// when saving.
        /// </summary>
        private string m_value;

        //생성자 선언 영역
        public KeyData(string name, string value) { m_name = name; m_value = value; }
        public KeyData() { }

        //속성 정의 함수 선언 영역
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public bool Valid
        {
            get
            {
                return m_value != "";
            }
        }

        //일반 가시성 메소드 선언 영역
        public virtual string ToString(bool apart_equal_sign)
        {
            // ParseKeyLine trims both sides of the '=', so both forms read back the same.
            if (apart_equal_sign)
                return m_name + " = " + m_value;
            else
                return m_name + "=" + m_value;
        }
        public override string ToString()
        {
            return m_name + " = " + m_value;
        }

        //일반 가시성 속성 선언 영역

        //값에 대해~~
        public string ValueString
        {
            get { return m_value; }
            set { m_value = value; }
        }
        public int ValueInt32
        {
            get
            {
                int val = 0;
                // An empty or unparsable value reads as 0; none of the number getters throw on bad
                // text. Numbers are written and parsed in the current culture.
                int.TryParse(m_value, out val);
                return val;
            }
            set
            {
                int val = value;
                m_value = val.ToString();
            }
        }
        public Int64 ValueInt64
        {
            get
            {
                Int64 val = 0;
                Int64.TryParse(m_value, out val);
                return val;
            }
            set
            {
                Int64 val = value;
                m_value = val.ToString();
            }
        }
        public double ValueDouble
        {
            get
            {
                double val = 0;
                double.TryParse(m_value, out val);
                return val;
            }
            set
            {
                double val = value;
                m_value = val.ToString();
            }
        }
        public Single ValueSingle
        {
            get
            {
                Single val = 0;
                Single.TryParse(m_value, out val);
                return val;
            }
            set
            {
                Single val = value;
                m_value = val.ToString();
            }
        }

        //-----------확장
        public bool ValueBoolean
        {
            get
            {
                bool val = false;
                bool.TryParse(m_value, out val);
                return val;
            }
            set
            {
                bool val = value;
                m_value = val.ToString();
            }
        }

        public Point ValuePoint
        {
            get
            {
                // The form is "x,y". Fewer than two parts give (0,0).
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Point val;
                int x = 0;
                int y = 0;
                if (array.Length >= 2)
                {
                    int.TryParse(array[0], out x);
                    int.TryParse(array[1], out y);
                }
                val = new Point(x, y);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1}", value.X, value.Y);
            }
        }
        public PointF ValuePointF
        {
            get
            {
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                PointF val;
                double x = 0;
                double y = 0;
                if (array.Length >= 2)
                {
                    double.TryParse(array[0], out x);
                    double.TryParse(array[1], out y);
                }
                val = new PointF((float)x, (float)y);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1}", value.X, value.Y);
            }
        }
        public Size ValueSize
        {
            get
            {
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Size val;
                int width = 0;
                int height = 0;
                if (array.Length >= 2)
                {
                    int.TryParse(array[0], out width);
                    int.TryParse(array[1], out height);
                }
                val = new Size(width, height);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1}", value.Width, value.Height);
            }
        }
        public SizeF ValueSizeF
        {
            get
            {
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                SizeF val;
                float width = 0;
                float height = 0;
                if (array.Length >= 2)
                {
                    float.TryParse(array[0], out width);
                    float.TryParse(array[1], out height);
                }
                val = new SizeF(width, height);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1}", value.Width, value.Height);
            }
        }
        public Rectangle ValueRectangle
        {
            get
            {
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Rectangle val;
                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                if (array.Length >= 4)
                {
                    int.TryParse(array[0], out x);
                    int.TryParse(array[1], out y);
                    int.TryParse(array[2], out width);
                    int.TryParse(array[3], out height);
                }
                val = new Rectangle(x, y, width, height);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1},{2},{3}", value.X, value.Y, value.Width, value.Height);
            }
        }
        public RectangleF ValueRectangleF
        {
            get
            {
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                RectangleF val;
                float x = 0;
                float y = 0;
                float width = 0;
                float height = 0;
                if (array.Length >= 4)
                {
                    float.TryParse(array[0], out x);
                    float.TryParse(array[1], out y);
                    float.TryParse(array[2], out width);
                    float.TryParse(array[3], out height);
                }
                val = new RectangleF(x, y, width, height);
                return val;
            }
            set
            {
                m_value = string.Format("{0},{1},{2},{3}", value.X, value.Y, value.Width, value.Height);
            }
        }
        public Color ValueColor
        {
            get
            {
                // Four parts are A,R,G,B, and three are R,G,B and opaque; anything else gives the
                // empty Color. A part outside 0..255 makes FromArgb throw. The setter always
                // writes four parts.
                string[] array = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Color col;
                int alpha = 0;
                int red = 0;
                int green = 0;
                int blue = 0;
                col = new Color();
                int n = array.Length;
                if (n >= 4)
                {
                    int.TryParse(array[0], out alpha);
                    int.TryParse(array[1], out red);
                    int.TryParse(array[2], out green);
                    int.TryParse(array[3], out blue);
                    col = Color.FromArgb(alpha, red, green, blue);
                }
                else if (n == 3)
                {
                    int.TryParse(array[0], out red);
                    int.TryParse(array[1], out green);
                    int.TryParse(array[2], out blue);
                    col = Color.FromArgb(red, green, blue);
                }
                return col;
            }
            set
            {
                m_value = string.Format("{0},{1},{2},{3}", value.A, value.R, value.G, value.B);
            }
        }
        public DateTime ValueDateTime
        {
            get
            {
                DateTime val = new DateTime();
                // Unparsable text gives DateTime.MinValue. The default ToString format keeps whole
                // seconds only.
                DateTime.TryParse(m_value, out val);
                return val;
            }
            set
            {
                m_value = value.ToString();
            }
        }
        public int[] ValueInt32Array
        {
            get
            {
                // The form is "count @ v1,v2,", so { 3, 7 } is "2 @ 3,7,". Split on ',' and '@'
                // this gives "2 ", " 3", "7", and int.TryParse allows the spaces. Fewer than two
                // parts give an empty array, and values missing after the count read as 0.
                string[] array_str = m_value.Split(new char[] { ',', '@' }, StringSplitOptions.RemoveEmptyEntries);
                if (array_str.Length >= 2)
                {
                    int count = 0;
                    int.TryParse(array_str[0], out count);
                    int[] val = new int[count];
                    for (int i = 0; i < count; ++i)
                    {
                        int value = 0;
                        int n = i + 1;
                        if (n < array_str.Length)
                        {
                            int.TryParse(array_str[n], out value);
                            val[i] = value;
                        }
                    }
                    return val;
                }
                else
                    return new int[0];
            }
            set
            {
                StringBuilder sb = new StringBuilder();
                int n = value.Length;
                // An empty array writes "0 @ ", which reads back as an empty array.
                sb.Append(n.ToString() + " @ ");
                for (int i = 0; i < value.Length; ++i)
                {
                    int v = value[i];
                    sb.Append(v.ToString() + ",");
                }
                m_value = sb.ToString();
            }
        }
        public double[] ValueSingleArray
        {
            get
            {
                string[] array_str = m_value.Split(new char[] { ',', '@' }, StringSplitOptions.RemoveEmptyEntries);
                if (array_str.Length >= 2)
                {
                    int count = 0;
                    int.TryParse(array_str[0], out count);
                    double[] val = new double[count];
                    for (int i = 0; i < count; ++i)
                    {
                        double value = 0;
                        int n = i + 1;
                        if (n < array_str.Length)
                        {
                            double.TryParse(array_str[n], out value);
                            val[i] = value;
                        }
                    }
                    return val;
                }
                else
                    return new double[0];
            }
            set
            {
                StringBuilder sb = new StringBuilder();
                int n = value.Length;
                sb.Append(n.ToString() + " @ ");
                for (int i = 0; i < value.Length; ++i)
                {
                    double v = value[i];
                    sb.Append(v.ToString() + ",");
                }
                m_value = sb.ToString();
            }
        }
        public Point[] ValuePointArray
        {
            get
            {
                // This is the same form with two numbers per point, so (1,2),(3,4) is "2 @
                // 1,2,3,4,". Point i takes parts 2i+1 and 2i+2.
                string[] array_str = m_value.Split(new char[] { ',', '@' }, StringSplitOptions.RemoveEmptyEntries);
                if (array_str.Length >= 2)
                {
                    int count = 0;
                    int.TryParse(array_str[0], out count);
                    Point[] val = new Point[count];
                    for (int i = 0; i < count; ++i)
                    {
                        int x = 0, y = 0;
                        int n = i * 2 + 2;
                        if (n < array_str.Length)
                        {
                            int.TryParse(array_str[n - 1], out x);
                            int.TryParse(array_str[n], out y);
                            Point p = new Point(x, y);
                            val[i] = p;
                        }
                    }
                    return val;
                }
                else
                    return new Point[0];
            }
            set
            {
                StringBuilder sb = new StringBuilder();
                int n = value.Length;
                sb.Append(n.ToString() + " @ ");
                for (int i = 0; i < value.Length; ++i)
                {
                    Point p = value[i];
                    int x = p.X;
                    int y = p.Y;
                    sb.Append(x.ToString() + "," + y.ToString() + ",");
                }
                m_value = sb.ToString();
            }
        }
        public string[] ValueStringArray
        {
            get
            {
                // Items come back trimmed. An item holding a comma comes back as two items, and an
                // empty item is dropped.
                string[] array_str = m_value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < array_str.Length; ++i)
                    array_str[i] = array_str[i].Trim();
                return array_str;
            }
            set
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < value.Length; ++i)
                {
                    string v = value[i];
                    sb.Append(v + ",");
                }
                m_value = sb.ToString();
            }
        }
    }

    //키 컬랙션
    internal class KeyCollection : Collection<KeyData>
    {
        public KeyCollection() { }
    }

    //섹션 데이터
    internal class SectionData : IDisposable
    {
        //Private 변수 선언 영역
        private bool m_valid;
        /// <summary>
        /// This is a [name] section and its keys in the order they were added.
        /// </summary>
        private string m_name;
        private KeyCollection m_keys;

        //Private 메소드 선언 영역
        private void Initial() { m_valid = true; m_keys = new KeyCollection(); }
        private KeyData SearchKey(string key)
        {
            foreach (KeyData k in m_keys)
            {
                // Names compare exactly, case included.
                if (k.Name == key)
                {
                    return k;
                }
            }
            return null;
        }

        //생성자 선언 영역
        public SectionData(string name, KeyCollection keys) { m_name = name; m_keys = keys; }
        public SectionData(string name, bool valid) { m_name = name; m_valid = true; m_keys = new KeyCollection(); m_valid = valid; }
        public SectionData(string name) { m_name = name; m_valid = true; m_keys = new KeyCollection(); }
        public SectionData() { m_valid = true; m_keys = new KeyCollection(); }

        private void ClearKeys() { m_keys.Clear(); }

        //속성 정의 함수 선언 영역
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public bool Valid
        {
            get
            {
                // With m_valid false (sections from the IniFile indexer or built from a key list),
                // the section is valid only while some key has a value.
                if (m_valid == false)
                {
                    foreach (KeyData k in m_keys)
                    {
                        if (k.Valid == true)
                            return true;
                    }
                    return false;
                }
                else
                    return true;
            }
        }

        //일반 가시성 속성 선언 영역
        public KeyCollection Keys
        {
            get { return m_keys; }
            set { m_keys = value; }
        }
        public KeyData this[string name]
        {
            get
            {
                // Reading a missing key adds it with an empty value. It is saved only once it is
                // given a value.
                KeyData key = SearchKey(name);

                if (key == null)
                {
                    key = new KeyData(name, "");
                    KeyData search = SearchKey(key.Name);
                    if (search == null)
                        m_keys.Add(key);
                    else
                        search.Value = key.Value;
                }

                return key;
            }
        }

        public int KeyCount
        {
            get { return m_keys.Count; }
        }

        //일반 가시성 메소드 선언 영역
        public void AddKey(KeyData key)
        {
            KeyData search = SearchKey(key.Name);

            if (search == null)
                m_keys.Add(key);
            else
                search.Value = key.Value;
        }
        public void AddKey(string key, string value)
        {
            KeyData key1 = SearchKey(key);

            if (key1 == null)
                m_keys.Add(new KeyData(key, value));
            else
                key1.Value = value;
        }
        public void Remove(string key)
        {
            KeyData key1 = SearchKey(key);

            if (key1 != null)
                m_keys.Remove(key1);
        }
        public bool IsKeyExists(string key)
        {
            return (SearchKey(key) == null) ? false : true;
        }
        public void Clear()
        {
            m_keys.Clear();
        }

        //인터페이스 구현 선언 영역
        public virtual string ToString(bool apart_equal_sign)
        {
            // Each line ends with "\r\n"; Save adds a blank line after each section.
            string result = "[" + this.m_name + "]\r\n";

            foreach (KeyData k in m_keys)
            {
                if (k.Valid == true)
                {
                    result += k.ToString(apart_equal_sign) + "\r\n";
                }
            }

            return result;
        }
        public override string ToString()
        {
            string result = "[" + this.m_name + "]\r\n";

            foreach (KeyData k in m_keys)
            {
                if (k.Valid == true)
                {
                    result += k.ToString() + "\r\n";
                }
            }

            return result;
        }
        protected virtual void Dispose(bool e) { if (e) { m_keys.Clear(); } }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }

    //컬랙션
    internal class SectionCollection : Collection<SectionData>
    {
        public SectionCollection(IList<SectionData> list) : base(list) { }
        public SectionCollection() { }
    }


    //--------------
    //
    //IniFile 클래스
    //
    //--------------

    //INI 파일 제어기 --
    internal class IniFile : IDisposable
    {
        //Private 변수 선언 영역
        private SectionCollection m_sections;
        /// <summary>
        /// Sections keep file order, each with its keys in file order. m_current_section is set
        /// only while a load parses lines and is null otherwise.
        /// </summary>
        private SectionData m_current_section; //파싱을 진행하기 위한 섹션 위치 정보
        private Encoding m_encoding;

        //Private 메소드 선언 영역
        private void Initial() { m_sections = new SectionCollection(); m_encoding = Encoding.UTF8; }
        private SectionData SearchSection(string section)
        {
            foreach (SectionData sd in m_sections)
            {
                if (sd.Name == section)
                {
                    return sd;
                }
            }
            return null;
        }
        private bool IsLineComment(string line)
        {
            // A single ';' doesn't start a comment; such a line with '=' is read as a key. The
            // third prefix is two backslashes.
            return (line.StartsWith("--") || line.StartsWith(";;") || line.StartsWith(@"\\")) ? true : false;
        }
        private bool ParseSectionLine(string line)
        {
            try
            {
                if (line[0] != '[')
                    return false;

                char[] sp_charset = new char[] { '[', ']' };
                // The name is the text up to the first ']', so "[Info] x" gives "Info". "[]"
                // splits to nothing and is refused.
                string[] spl = line.Split(sp_charset, StringSplitOptions.RemoveEmptyEntries);

                if (spl.Length < 1)
                    return false;

                string section = spl[0].Trim();

                // A section name seen again continues the existing section, and a repeated key
                // overwrites the earlier value through AddKey.
                SectionData sd = SearchSection(section); //찾을 수 없으면 null 리턴한다.
                m_current_section = sd;
                if (sd == null)
                {
                    sd = new SectionData(section);
                    m_current_section = sd; //현재 값 위치 변경
                    m_sections.Add(sd);
                }

                spl = null;
                sp_charset = null;
                return true;
            }
            catch (Exception) { return false; }
        }
        private bool ParseKeyLine(string line)
        {
            try
            {
                char[] sp_charset = new char[] { '=' };
                string[] spl = line.Split(sp_charset, StringSplitOptions.RemoveEmptyEntries);

                if (spl.Length < 2)
                    return false;

                // The value is everything after the first '=', so "k = a=b" gives key "k" and
                // value "a=b". A line with nothing after '=' splits to one part and is dropped.
                string key = spl[0], value = line.Substring(key.Length + 1);
                spl = null;
                sp_charset = null;

                KeyData kd = new KeyData(key.Trim(), value.Trim()); //공백 제거~~
                SectionData sd = m_current_section;

                // Keys before the first section line have no section and are dropped.
                if (sd != null)
                {
                    sd.AddKey(kd);
                    return true;
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        private Encoding CheckFileEncoder(string file)
        {
            if (File.Exists(file) == false)
                return m_encoding;

            // Bytes not read stay zero. A file shorter than two bytes matches no mark and gets
            // Encoding.Default, while a three-byte file EF BB BF still reads as UTF-8.
            byte[] autoFileType = { 0, 0, 0, 0 }; //4자리 배열 0으로 초기화
            FileStream reader = null;

            try
            {
                // FileShare.ReadWrite lets the check run while another stream holds the file open.
                reader = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                if (reader.Length >= 4)
                    reader.Read(autoFileType, 0, 4);
                else if (reader.Length >= 3)
                    reader.Read(autoFileType, 0, 3);
                else if (reader.Length >= 2)
                    reader.Read(autoFileType, 0, 2);

                reader.Close();
                // FF FE starts both the two-byte and the four-byte little-endian marks. The first
                // test takes the two-byte one only when the next two bytes aren't both zero, which
                // leaves FF FE 00 00 to Encoding.UTF32 further down. If no mark matches, the
                // result is Encoding.Default.
                reader = null;
                //  Unicode      //Unicode Big endian       // utf-8
                if ((autoFileType[0] == 255) && (autoFileType[1] == 254) && ((autoFileType[2] != 0) || (autoFileType[3] != 0)))
                    return Encoding.Unicode;
                else if ((autoFileType[0] == 254) && (autoFileType[1] == 255))
                    return Encoding.BigEndianUnicode;
                else if ((autoFileType[0] == 239) && (autoFileType[1] == 187) && (autoFileType[2] == 191))
                    return Encoding.UTF8;
                else if ((autoFileType[0] == 0) && (autoFileType[1] == 0) && (autoFileType[2] == 254) && (autoFileType[3] == 255))
                    return Encoding.GetEncoding(12001);
                else if ((autoFileType[0] == 255) && (autoFileType[1] == 254) && (autoFileType[2] == 0) && (autoFileType[3] == 0))
                    return Encoding.UTF32;
                else
                    return Encoding.Default;
            }
            catch (Exception) { return Encoding.Default; }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        //생성자 선언 영역
        public IniFile(string file) { m_sections = new SectionCollection();
        m_encoding = Encoding.UTF8; //기본 형식
            Load(file, false); }
        public IniFile() { m_sections = new SectionCollection();
        m_encoding = Encoding.UTF8;
        }
        private void ClearSections() { m_sections.Clear(); }


        //속성 정의 함수 선언 영역
        public SectionData this[string name]
        {
            get
            {
                foreach (SectionData sd in m_sections)
                {
                    if (sd.Name == name)
                    {
                        return sd;
                    }
                }
                // A missing section is added as invalid. Callers always get a section, and only
                // reading from it adds nothing to a saved file.
                SectionData section = new SectionData(name, false);
                if (section != null)
                    m_sections.Add(section);
                return section;
            }
        }
        public SectionCollection Sections
        {
            get { return m_sections; }
        }
        //일반 가시성 메소드 선언 영역
        public bool Load(string file, bool append)
        {
            // A missing file returns false and leaves the sections as they are, even without
            // append.
            if (File.Exists(file) == false)
                return false;

            if (append == false)
                m_sections.Clear();

            m_current_section = null;
            StreamReader sr = null;
            string temp_line;
            bool result = true;

            try
            {
                {
                    Encoding encoding = CheckFileEncoder(file);
                    // The detected encoding is kept for the next Save.
                    m_encoding = encoding;
                    sr = new StreamReader(file, encoding);
                }


                // ---  값을 불러옴.
                while (sr.Peek() >= 0)
                {
                    temp_line = sr.ReadLine().Trim();
                    // Lines are trimmed first, so "k=" with spaces around it still counts as two
                    // characters. An error on one line is swallowed by the parse methods. The
                    // result is false only when opening or reading the file throws.
                    if (temp_line.Length < 2) //검사
                        continue;

                    if (IsLineComment(temp_line)) //주석은 검사를 안함..
                        continue;

                    if (ParseSectionLine(temp_line) == false) //섹션인지 확인을 함.. 아니면 키로 간주
                        ParseKeyLine(temp_line);
                }
            }
            catch (Exception) { result = false; }
            finally
            {
                m_current_section = null;
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose(); //해제!
                }
            }
            return result;
        }
        public bool Load(string file) { return Load(file, false); }
        public bool LoadByString(string stream_data, bool append)
        {
            if (append == false)
                m_sections.Clear();

            m_current_section = null;
            string temp_line;
            bool result = true;

            try
            {
                char[] sp_charset = { '\r', '\n' };
                // Splitting on '\r' and '\n' with empty entries removed handles "\r\n", "\n" and
                // blank lines alike.
                string[] spl = stream_data.Split(sp_charset, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < spl.Length; ++i)
                {
                    temp_line = spl[i]; //현재 파싱
                    temp_line = temp_line.Trim();
                    if (temp_line.Length < 2) //검사
                        continue;
                    
                    if (IsLineComment(temp_line)) //주석은 검사를 안함..
                        continue;

                    if (ParseSectionLine(temp_line) == false)
                        ParseKeyLine(temp_line);
                }
            }
            catch (Exception) { result = false; }
            finally
            {
                m_current_section = null;
            }

            return result;
        }
        public bool LoadByString(string stream_data) { return LoadByString(stream_data, false); }

        public bool Save(string file, bool apart_equal_sign)
        {
            StreamWriter sw = null;
            // Any error returns false; nothing is thrown to the caller.
            bool result = true;

            try
            {
                FileInfo di = new FileInfo(file);
                if (!Directory.Exists(di.DirectoryName))
                    Directory.CreateDirectory(di.DirectoryName);
                
                // This overwrites the file. Encoding.UTF8 writes its byte order mark, which
                // CheckFileEncoder finds on the next load.
                sw = new StreamWriter(file, false, m_encoding);

                foreach (SectionData section in m_sections)
                {
                    // Sections made by the indexer are written only once one of their keys has a
                    // value. Sections from AddSection or from a load are always written, even with
                    // no keys.
                    if (section.Valid == false)
                        continue;

                    sw.Write(section.ToString(apart_equal_sign) + "\r\n");
                }
            }
            catch (Exception) { result = false; }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
            }
            return result;
        }
        public bool Save(string file) { return Save(file, true); }
        public bool Save(string file, Encoding encoding, bool apart_equal_sign)
        {
            // The encoding stays for later saves too.
            m_encoding = encoding;
            return Save(file, apart_equal_sign);
        }
        public bool Save(string file, Encoding encoding) { m_encoding = encoding; return Save(file, true); }
        public bool IsSectionExists(string section)
        {
            return (SearchSection(section) == null) ? false : true;
        }
        private void AddSection(SectionData section)
        {
            if (section == null)
                return;

            m_sections.Add(section);
        }
        public void AddSection(string section)
        {
            string trim_section = section.Trim();

            // The name is trimmed, and an empty name or one already present is ignored.
            if ((trim_section != "") && (SearchSection(trim_section) == null)) 
                m_sections.Add(new SectionData(trim_section));
        }
        public void RemoveSection(string section)
        {
            SectionData sd = SearchSection(section);
            
            if (sd != null)
                m_sections.Remove(sd);
        }
        public void RemoveKey(string section, string key) //섹션이 없으면 생성까지 일어난다.
        {
            // This goes through the indexer, so a missing section gets added, invalid.
            this[section].Remove(key);
        }
        public void Clear() { m_sections.Clear(); } //전부 다~~
        public void Sort() //정렬
        {
            List<SectionData> list = new List<SectionData>(m_sections);
            list.Sort(delegate(SectionData item1, SectionData item2)
            {
                // String.Compare here uses the current culture.
                return String.Compare(item1.Name, item2.Name);
            });
            // This replaces the collection, so a SectionCollection taken from Sections earlier
            // keeps the old order.
            m_sections = new SectionCollection(list);
        }
        public SectionCollection GetSortSections() //정렬
        {
            List<SectionData> list = new List<SectionData>(m_sections);
            list.Sort(delegate(SectionData item1, SectionData item2)
            {
                return String.Compare(item1.Name, item2.Name);
            });
            // The sections are shared with this file; only the order is new.
            return new SectionCollection(list);
        }
        private static int ComparerSectionData(SectionData item1, SectionData item2) {
            return String.Compare(item1.Name, item2.Name);
        }

        protected virtual void Dispose(bool e) { if (e) { m_sections.Clear(); } }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }
}
