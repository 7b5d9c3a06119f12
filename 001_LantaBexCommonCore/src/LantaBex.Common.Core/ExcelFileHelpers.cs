/*
 * Moves data between Excel workbooks and either a DataTable or a list of objects, using ClosedXML.
 * Each method creates or opens its own workbook inside a using block, so no workbook state is kept
 * between calls. The read methods find the sheet by a case-insensitive name match and treat its
 * first row as column headings. The progress callbacks do nothing.
 */
using ClosedXML.Excel;
using LantaBex.Common.Data;
using LantaBex.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace LantaBex.Common.Core
{
    public class ExcelFileHelpers : IShowProgress
    {
        public ExcelFileHelpers() { }

        public void ShowProgress(int max, int current)
        {
        }

        public void ShowProgressMessage(string msg)
        {
        }

        public void ProcessingComplete(object T)
        {
        }

        public void ProcessingStarting(object T)
        {
        }

        /// <summary>
        /// The sheet name is checked before any workbook is created, so a blank name throws without
        /// writing the file.
        /// </summary>
        public void SaveDataTableToExcelFile(DataTable dt, string FileFullPath, string sheetName)
        {
            if (Utils.StringIsNullOrWhiteSpace(sheetName))
                throw new LantaBexException("sheetName is missing");

            using (XLWorkbook wb = new XLWorkbook())
            {
                wb.Worksheets.Add(dt, sheetName);
                wb.SaveAs(FileFullPath);
            }
        }

        /// <summary>
        /// Returns true only when SaveAs finishes; any failure surfaces as an exception, so false
        /// is never returned.
        /// </summary>
        public Boolean SaveListToExcelFile<T>(List<T> list, string FileFullPath, string sheetName)
        {
            Boolean result = false;
            if (Utils.StringIsNullOrWhiteSpace(sheetName))
                throw new LantaBexException("sheetName is missing");

            using (IXLWorkbook wb = new XLWorkbook())
            {
                var worksheet = wb.AddWorksheet(sheetName);
                // Passing false inserts the list as a plain range rather than as an Excel table
                // object.
                worksheet.FirstCell().InsertTable(list, false);
                wb.SaveAs(FileFullPath);
                result = true;
            }
            return result;
        }

        public List<T> ReadExcelFileToList<T>(string excelFilePath, string workSheetName)
        {
            List<T> items = new List<T>();

            Type elementType = typeof(T);
            using (IXLWorkbook wb = new XLWorkbook(excelFilePath))
            {
                // First throws when no sheet name matches.
                IXLWorksheet ws = wb.Worksheets.Where(w => Utils.EqualsIgnoreCase(w.Name, workSheetName)).First();

                PropertyInfo[] properties = elementType.GetProperties();

                // Pairs each first-row cell value with its column number, counted from 1, so a 0
                // below can only mean no match.
                List<KeyValue<object, int>> heading = ws.FirstRow().Cells().Select((v, i) => new KeyValue<object, int>(v.Value, ++i)).ToList();

                // Skip(1) drops the heading row; T needs a public parameterless constructor for
                // Activator.
                foreach (IXLRow row in ws.RowsUsed().Skip(1))
                {
                    T item = (T)Activator.CreateInstance(elementType);

                    foreach (PropertyInfo prop in properties)
                    {
                        // SingleOrDefault yields 0 when no heading matches the property name, and
                        // throws if two headings match it.
                        var columnIndex = heading.Where(c => Utils.EqualsIgnoreCase(c.Value.ToString(), prop.Name.ToString())).Select(c => c.Index).SingleOrDefault();
                        if (columnIndex == 0)
                            continue;
                        var value = row.Cell(columnIndex).Value;

                        var propType = prop.PropertyType;
                        // Convert.ChangeType throws if the cell value cannot become the property's
                        // type, which stops the whole read.
                        prop.SetValue(item, Convert.ChangeType(value, propType));
                    }
                    items.Add(item);
                }
            }
            return items;
        }

        public DataTable ReadExcelFileToDataTable(string excelFilePath, string workSheetName)
        {
            DataTable dt = new DataTable();
            dt.TableName = "ExcelFileData";
            using (XLWorkbook workBook = new XLWorkbook(excelFilePath))
            {
                IXLWorksheet workSheet = workBook.Worksheets.Where(w => Utils.EqualsIgnoreCase(w.Name, workSheetName)).First();
                bool firstRow = true;
                foreach (IXLRow row in workSheet.Rows())
                {
                    if (firstRow)
                    {
                        // Headings end at the first empty cell, so only the leading run of columns
                        // is kept, and a duplicate heading makes Columns.Add throw.
                        foreach (IXLCell cell in row.Cells())
                        {
                            if (string.IsNullOrEmpty(cell.Value.ToString()))
                            {
                                break;
                            }
                            else
                            {
                                dt.Columns.Add(cell.Value.ToString());
                            }
                        }
                        firstRow = false;
                    }
                    else
                    {
                        int i = 0;
                        DataRow toInsert = dt.NewRow();
                        // Reads only as many cells as there are columns, so data beyond the
                        // heading width is dropped, and each value is stored as text.
                        foreach (IXLCell cell in row.Cells(1, dt.Columns.Count))
                        {
                            try
                            {
                                toInsert[i] = cell.Value.ToString();
                            }
                            catch (Exception) { }
                            i++;
                        }
                        dt.Rows.Add(toInsert);
                    }
                }

                return dt;
            }
        }
    }
}
