/*
 * Serializable plain data row with no logic: a contract's id, company, type, status, date and time
 * of day, plus separate day-of-week and hour integers.
 */
using System;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class ContractCountStatisticsView
    {
        public int Id { get; set; }
        public int IdCompany { get; set; }
        public ContractType ContractType { get; set; }
        public DateTime Date { get; set; }
        public int Status { get; set; }
        public TimeSpan Time { get; set; }
        public int DayOfWeek { get; set; }
        public int Hour { get; set; }
    }
}
