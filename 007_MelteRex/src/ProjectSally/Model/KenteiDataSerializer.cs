/*
 * Keeps an in-memory table, keyed by serial string, of face-1 and face-2 horizontal and vertical
 * angle readings taken at three targets labelled 05m, 10m and Inf, and derives linear coefficients
 * from them. SetParameter builds the nested KenteiData tree for a serial, replacing any earlier
 * entry and stamping it with the current time. GetL1Parameter and GetL2Parameter read that entry
 * back, combine each pair of faces into one value per target, and fit a line through two targets.
 * All public methods share the static _dataSet; Deserialize swaps it for an empty set.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Logicross.Calc;
using Logicross.Container;

namespace ProjectSally.Model
{
    public static class KenteiDataSerializer
    {
        public class KenteiDataSet
        {
            /// <summary>
            /// Initialised on construction so a fresh set always has an empty dictionary and
            /// ContainsKey can be called without a null check.
            /// </summary>
            public DictionaryData<string, KenteiData> Data { get; set; } = new DictionaryData<string, KenteiData>();
        }

        /// <summary>
        /// The XML attributes fix element names for XmlSerializer; the Time property is written
        /// under the element name LastWrite.
        /// </summary>
        [XmlRoot("Data")]
        public class KenteiData
        {
            [XmlElement("Data05m")]
            public KenteiDataItem Data05m { get; set; }

            [XmlElement("Data10m")]
            public KenteiDataItem Data10m { get; set; }

            [XmlElement("DataInf")]
            public KenteiDataItem DataInf { get; set; }

            [XmlElement("LastWrite")]
            public DateTime Time { get; set; }

            public double GetHa05mFace1()
            {
                // Each getter walks three levels of references; if any level is null the exception
                // is caught and 0 is returned. A missing block therefore reads as two zero faces.
                // Horizontal then combines to 0 - 0 + π = π, and vertical combines to -2π, rather
                // than causing a failure.
                try { return Data05m.HzAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetHa05mFace2()
            {
                try { return Data05m.HzAngle.Face2.Rad; } catch { return 0; }
            }

            public double GetVa05mFace1()
            {
                try { return Data05m.VtAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetVa05mFace2()
            {
                try { return Data05m.VtAngle.Face2.Rad; } catch { return 0; }
            }

            public double GetHa10mFace1()
            {
                try { return Data10m.HzAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetHa10mFace2()
            {
                try { return Data10m.HzAngle.Face2.Rad; } catch { return 0; }
            }

            public double GetVa10mFace1()
            {
                try { return Data10m.VtAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetVa10mFace2()
            {
                try { return Data10m.VtAngle.Face2.Rad; } catch { return 0; }
            }

            public double GetHaInfFace1()
            {
                try { return DataInf.HzAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetHaInfFace2()
            {
                try { return DataInf.HzAngle.Face2.Rad; } catch { return 0; }
            }

            public double GetVaInfFace1()
            {
                try { return DataInf.VtAngle.Face1.Rad; } catch { return 0; }
            }
            public double GetVaInfFace2()
            {
                try { return DataInf.VtAngle.Face2.Rad; } catch { return 0; }
            }
        }

        /// <summary>
        /// Holds one target's readings: a horizontal and a vertical pair, each split into face 1
        /// and face 2.
        /// </summary>
        public class KenteiDataItem
        {
            [XmlElement("HzAngle")]
            public KenteiDataItemHaVa HzAngle { get; set; }

            [XmlElement("VtAngle")]
            public KenteiDataItemHaVa VtAngle { get; set; }
        }
        public class KenteiDataItemHaVa
        {
            [XmlElement("Face1")]
            public KenteiDataItemFace Face1 { get; set; }

            [XmlElement("Face2")]
            public KenteiDataItemFace Face2 { get; set; }
        }
        public class KenteiDataItemFace
        {
            /// <summary>
            /// Keeps a degree-minute-second text form produced by AngUtil next to the radian value.
            /// The getters read only Rad, so Dms serves the written form alone.
            /// </summary>
            [XmlAttribute("dms")]
            public string Dms { get; set; }

            [XmlAttribute("rad")]
            public double Rad { get; set; }
        }

        /// <summary>
        /// Shared by every static method. Entries exist only after SetParameter, and Deserialize
        /// discards them all.
        /// </summary>
        private static KenteiDataSet _dataSet = new KenteiDataSet();

        public static void Deserialize()
        {
            // Replaces the whole set with a new empty one, so IsExistSerial returns false for
            // every serial until SetParameter runs again.
            _dataSet = new KenteiDataSet();
        }

        private static void Serialize()
        {
        }

        /// <summary>
        /// Returns false with all four outputs at 0 when the serial is unknown. Otherwise it fits a
        /// line through the combined 05m and 10m values, giving slope (l1ha, l1va) and intercept
        /// (l1hb, l1vb).
        /// </summary>
        public static bool GetL1Parameter(string serial,
                                          out double l1ha, out double l1hb,
                                          out double l1va, out double l1vb)
        {
            l1ha = l1hb = l1va = l1vb = 0;

            if (_dataSet.Data.ContainsKey(serial))
            {
                double ha05mFace1 = _dataSet.Data[serial].GetHa05mFace1();
                double ha05mFace2 = _dataSet.Data[serial].GetHa05mFace2();
                double ha10mFace1 = _dataSet.Data[serial].GetHa10mFace1();
                double ha10mFace2 = _dataSet.Data[serial].GetHa10mFace2();

                double va05mFace1 = _dataSet.Data[serial].GetVa05mFace1();
                double va05mFace2 = _dataSet.Data[serial].GetVa05mFace2();
                double va10mFace1 = _dataSet.Data[serial].GetVa10mFace1();
                double va10mFace2 = _dataSet.Data[serial].GetVa10mFace2();

                // 水平距離0.5m
                double all05M = ha05mFace2 - ha05mFace1 + (ha05mFace2 > ha05mFace1 ? -1 * Math.PI : Math.PI);
                // 水平距離10m
                double all10M = ha10mFace2 - ha10mFace1 + (ha10mFace2 > ha10mFace1 ? -1 * Math.PI : Math.PI);
                // 鉛直0.5m
                double allv05M = va05mFace1 + va05mFace2 - 2.0 * Math.PI;
                // 鉛直10m
                double allv10M = va10mFace1 + va10mFace2 - 2.0 * Math.PI;

                // With all05M = 0.002 and all10M = 0.012, the slope is 0.01 / 5 = 0.002. The
                // intercept on the next line is then 0.002 - 0.002 * 5 = -0.008. The vertical pair
                // below follows the same steps.
                l1ha = (all10M - all05M) / 5;
                l1hb = all05M - (l1ha * 5);
                l1va = (allv10M - allv05M) / 5;
                l1vb = allv05M - (l1va * 5);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like GetL1Parameter but fits through the 10m and Inf values, again returning false
        /// with zeroed outputs for an unknown serial.
        /// </summary>
        public static bool GetL2Parameter(string serial,
                                          out double l2ha, out double l2hb,
                                          out double l2va, out double l2vb)
        {
            l2ha = l2hb = l2va = l2vb = 0;

            if (_dataSet.Data.ContainsKey(serial))
            {
                double ha10mFace1 = _dataSet.Data[serial].GetHa10mFace1();
                double ha10mFace2 = _dataSet.Data[serial].GetHa10mFace2();
                double haInfFace1 = _dataSet.Data[serial].GetHaInfFace1();
                double haInfFace2 = _dataSet.Data[serial].GetHaInfFace2();

                double va10mFace1 = _dataSet.Data[serial].GetVa10mFace1();
                double va10mFace2 = _dataSet.Data[serial].GetVa10mFace2();
                double vaInfFace1 = _dataSet.Data[serial].GetVaInfFace1();
                double vaInfFace2 = _dataSet.Data[serial].GetVaInfFace2();

                // 水平10m
                double all10M = ha10mFace2 - ha10mFace1 + (ha10mFace2 > ha10mFace1 ? -1 * Math.PI : Math.PI);
                // 水平Inf
                double allInf = haInfFace2 - haInfFace1 + (haInfFace2 > haInfFace1 ? -1 * Math.PI : Math.PI);
                // 鉛直10m
                double allv10M = va10mFace1 + va10mFace2 - 2.0 * Math.PI;
                // 鉛直Inf
                double allvInf = vaInfFace1 + vaInfFace2 - 2.0 * Math.PI;

                // With all10M = 0.012 and allInf = 0.031, the slope is 0.019 / 190 = 0.0001. The
                // intercept on the next line is then 0.012 - 0.0001 * 10 = 0.011. The vertical
                // coefficients repeat this.
                l2ha = (allInf - all10M) / 190;
                l2hb = all10M - (l2ha * 10);
                l2va = (allvInf - allv10M) / 190;
                l2vb = allv10M - (l2va * 10);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false for an unknown serial while dt still holds the current time, so callers
        /// must check the return value before trusting dt.
        /// </summary>
        public static bool GetTime(string serial, out DateTime dt)
        {
            // An out parameter must be assigned on every path, including the false path.
            dt = DateTime.Now;
            if (_dataSet.Data.ContainsKey(serial))
            {
                dt = _dataSet.Data[serial].Time;
                return true;
            }
            return false;
        }

        public static bool IsExistSerial(string serial)
        {
            return _dataSet.Data.ContainsKey(serial);
        }

        /// <summary>
        /// Takes the twelve readings in radians for the three targets, face 1 before face 2 and
        /// horizontal before vertical within each pair. Any existing entry for the serial is
        /// replaced as a whole, and its earlier time stamp is lost.
        /// </summary>
        public static void SetParameter(
            string serial,
            double ha05mFace1, double va05mFace1,
            double ha05mFace2, double va05mFace2,
            double ha10mFace1, double va10mFace1,
            double ha10mFace2, double va10mFace2,
            double haInfFace1, double vaInfFace1,
            double haInfFace2, double vaInfFace2)
        {
            // Removing first means Add never meets an existing key for this serial, so repeated
            // calls for the same serial overwrite instead of colliding.
            if (_dataSet.Data.ContainsKey(serial))
            {
                _dataSet.Data.Remove(serial);
            }
            // Every level of the tree is populated here, so the getters on an entry made by this
            // method return the stored Rad values rather than their 0 fallback.
            _dataSet.Data.Add(serial, new KenteiData()
            {
                Data05m = new KenteiDataItem()
                {
                    HzAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = ha05mFace1,
                            Dms = AngUtil.RadToDmsHyphen(ha05mFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = ha05mFace2,
                            Dms = AngUtil.RadToDmsHyphen(ha05mFace2),
                        },
                    },
                    VtAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = va05mFace1,
                            Dms = AngUtil.RadToDmsHyphen(va05mFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = va05mFace2,
                            Dms = AngUtil.RadToDmsHyphen(va05mFace2),
                        },
                    },
                },
                Data10m = new KenteiDataItem()
                {
                    HzAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = ha10mFace1,
                            Dms = AngUtil.RadToDmsHyphen(ha10mFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = ha10mFace2,
                            Dms = AngUtil.RadToDmsHyphen(ha10mFace2),
                        },
                    },
                    VtAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = va10mFace1,
                            Dms = AngUtil.RadToDmsHyphen(va10mFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = va10mFace2,
                            Dms = AngUtil.RadToDmsHyphen(va10mFace2),
                        },
                    },
                },
                DataInf = new KenteiDataItem()
                {
                    HzAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = haInfFace1,
                            Dms = AngUtil.RadToDmsHyphen(haInfFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = haInfFace2,
                            Dms = AngUtil.RadToDmsHyphen(haInfFace2),
                        },
                    },
                    VtAngle = new KenteiDataItemHaVa()
                    {
                        Face1 = new KenteiDataItemFace()
                        {
                            Rad = vaInfFace1,
                            Dms = AngUtil.RadToDmsHyphen(vaInfFace1),
                        },
                        Face2 = new KenteiDataItemFace()
                        {
                            Rad = vaInfFace2,
                            Dms = AngUtil.RadToDmsHyphen(vaInfFace2),
                        },
                    },
                },
                Time = DateTime.Now,
            });
            // Runs after the new entry is in the dictionary, so it sees the updated set.
            Serialize();
        }
	}
}
