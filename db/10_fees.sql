-- Fee and rate masters: ArbitrageRatesMaster_Int, ExchangeFee, TradingFee, TradingFee_DGCX.
-- Segments are tbl_master_companyExchange.exch_internalId: 2 is the demo user's (NSE-FO of COR0000001),
-- 1 (NSE-CM) the other one, whose rows must not show on the demo user's pages.
create table Trans_IntArbRates (IntArbRates_ID int primary key, IntArbRates_ExchangeSegmentID int, IntArbRates_Date timestamp,
    IntArbRates_AssetID int, IntArbRates_ExchangeFrom int, IntArbRates_ExchangeTo int, IntArbRates_ExpiryFrom timestamp,
    IntArbRates_ExpiryTo timestamp, IntArbRates_Rate numeric(18,4));
create table Config_ExchangeFee (ExchangeFee_ID int primary key, ExchangeFee_CompanyID varchar(10), ExchangeFee_SegmentID int,
    ExchangeFee_ProductID int, ExchangeFee_ExchangeID int, ExchangeFee_ChargeCurrency int, ExchangeFee_GroupCode varchar(10),
    ExchangeFee_Rate numeric(18,8), ExchangeFee_DateFrom timestamp, ExchangeFee_DateTo timestamp, ExchangeFee_STApplicable char(1));
create table Config_TradingFee (TradingFee_ID int primary key, TradingFee_CompanyID varchar(10), TradingFee_SegmentID int,
    TradingFee_ProductID int, TradingFee_AssetType varchar(20), TradingFee_ProductType varchar(1), TradingFee_ExchangeID int,
    TradingFee_ChargeCurrency int, TradingFee_GroupCode varchar(10), TradingFee_Rate numeric(18,4), TradingFee_DateFrom timestamp,
    TradingFee_DateTo timestamp, TradingFee_STApplicable char(1));

-- Rates are unique across the seed, and segment 1's fees start on 1 May (2025 or 2026) where segment 2's start on 1 April,
-- so that tests can tell the segments apart in the pages and in the exported files.
-- Ids 3 (arbitrage), 13 (exchange fee), 23 and 24 (trading fee) are the open rows that the tests delete.
insert into Trans_IntArbRates values
    (1, 2, '2026-12-15', 1, 1, 2, '2026-12-01', '2027-01-31', 12.3456),
    (2, 2, '2026-12-10', 2, 1, 3, '2026-12-01', null, 8.7654),
    (3, 2, '2026-12-10', 3, 2, 3, '2026-11-01', '2026-11-30', 3.1415),
    (4, 2, '2026-11-20', 1, 3, 2, '2026-10-01', '2026-10-31', 5.4321),
    (5, 1, '2026-12-16', 2, 1, 2, '2026-12-01', '2027-01-31', 99.1111),
    (6, 1, '2026-12-01', 3, 1, 3, '2026-11-01', null, 98.2222);
insert into Config_ExchangeFee values
    (11, 'COR0000001', 2, null, 1, 1, 'G1', 0.00003251, '2026-04-01', null, 'Y'),
    (12, 'COR0000001', 2, 1, 1, 1, 'G2', 0.00002113, '2025-04-01', '2026-03-31', 'N'),
    (13, 'COR0000001', 2, 2, 1, 2, 'G1', 0.00004447, '2026-04-01', null, 'Y'),
    (14, 'COR0000001', 1, null, 1, 1, 'G1', 0.00009991, '2026-05-01', null, 'Y'),
    (15, 'COR0000001', 1, 3, 1, 1, 'G2', 0.00009883, '2025-05-01', '2026-04-30', 'N');
insert into Config_TradingFee values
    (21, 'COR0000001', 2, null, 'Equity', null, 1, 1, 'G1', 0.0325, '2026-04-01', null, 'Y'),
    (22, 'COR0000001', 2, 1, 'Metals', '2', 2, 2, 'G2', 0.0211, '2025-04-01', '2026-03-31', 'N'),
    (23, 'COR0000001', 2, 2, 'Metals', '1', 2, 2, 'G1', 0.0447, '2026-04-01', null, 'Y'),
    (24, 'COR0000001', 2, 3, 'Energy', '1', 2, 2, 'G1', 0.0583, '2026-04-01', null, 'N'),
    (25, 'COR0000001', 1, null, 'Equity', '1', 1, 1, 'G1', 0.0999, '2026-05-01', null, 'Y'),
    (26, 'COR0000001', 1, 3, 'Energy', '2', 2, 2, 'G2', 0.0988, '2025-05-01', '2026-04-30', 'N');
