-- The AccWin database: the tables, the view and the function the program reads and writes.
CREATE FUNCTION dbo.FARSI_DATE2(@d DATETIME) RETURNS NVARCHAR(10) AS
BEGIN
    IF @d IS NULL RETURN NULL;
    -- A day number on the scale of the Persian calendar's 33-year cycles (12053 days) and 4-year
    -- leap groups (1461 days).
    DECLARE @n INT = DATEDIFF(DAY, 0, @d) + 1049628, @y INT, @m INT;
    SET @y = -1595 + 33 * (@n / 12053);
    SET @n = @n % 12053;
    SET @y = @y + 4 * (@n / 1461);
    SET @n = @n % 1461;
    IF @n > 365
    BEGIN
        SET @y = @y + (@n - 1) / 365;
        SET @n = (@n - 1) % 365;
    END;
    -- The first six months have 31 days, the rest 30.
    SET @m = CASE WHEN @n < 186 THEN 1 + @n / 31 ELSE 7 + (@n - 186) / 30 END;
    SET @n = 1 + CASE WHEN @n < 186 THEN @n % 31 ELSE (@n - 186) % 30 END;
    RETURN CONCAT(@y, '/', RIGHT(CONCAT('0', @m), 2), '/', RIGHT(CONCAT('0', @n), 2));
END
GO
CREATE TABLE AccTotal (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Code NVARCHAR(50), Title NVARCHAR(200), Type INT, CreditType INT, Description NVARCHAR(500), GroupID BIGINT, MaxDebit DECIMAL(18,4), MaxCredit DECIMAL(18,4), CreateDate DATETIME, Creator BIGINT, Comment NVARCHAR(500), TitleNoSpace NVARCHAR(200))
GO
CREATE TABLE AccControl (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Code NVARCHAR(50), Title NVARCHAR(200), Type INT, CreditType INT, Description NVARCHAR(500), MaxDebit DECIMAL(18,4), MaxCredit DECIMAL(18,4), CreateDate DATETIME, Creator BIGINT, Active BIT, Comment NVARCHAR(500), TitleNoSpace NVARCHAR(200))
GO
CREATE TABLE AccDetail (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Code NVARCHAR(50), Title NVARCHAR(200), Type INT, CreditType INT, Description NVARCHAR(500), MaxDebit DECIMAL(18,4), MaxCredit DECIMAL(18,4), CreateDate DATETIME, Creator BIGINT, Active BIT, Comment NVARCHAR(500), TitleNoSpace NVARCHAR(200))
GO
CREATE TABLE AccTotalControl (TotalID BIGINT NOT NULL, ControlID BIGINT NOT NULL, PRIMARY KEY (TotalID, ControlID))
GO
CREATE TABLE AccControlDetail (ControlID BIGINT NOT NULL, DetailID BIGINT NOT NULL, PRIMARY KEY (ControlID, DetailID))
GO
CREATE TABLE AccDetailDetail (DetailID1 BIGINT NOT NULL, DetailID2 BIGINT NOT NULL, PRIMARY KEY (DetailID1, DetailID2))
GO
-- Type is the level of the account AccID names (0 total, 1 control, 2 and 3 detail, 4 either detail).
CREATE TABLE AccWarehouseInfo (AccID BIGINT NOT NULL, Type INT NOT NULL, BarCode NVARCHAR(500), StandardCode NVARCHAR(500), PRIMARY KEY (AccID, Type))
GO
CREATE TABLE AccPersonInfo (AccID BIGINT NOT NULL, Type INT NOT NULL, Mobile NVARCHAR(200), Tel1 NVARCHAR(200), MelliID NVARCHAR(200), PRIMARY KEY (AccID, Type))
GO
CREATE TABLE SmallLists (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Title NVARCHAR(100))
GO
CREATE TABLE Users (ID BIGINT IDENTITY(1,1) PRIMARY KEY, UserName NVARCHAR(50), SellFactor BIT, POS BIT, SalesAccess BIT)
GO
-- DocType: 1 initial, 2 permanent, 3 note, 4 terminator.
CREATE TABLE AccDocHeader (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Number BIGINT, DocDate DATETIME, DocType INT)
GO
CREATE TABLE AccDocItem (ID BIGINT IDENTITY(1,1) PRIMARY KEY, DocID BIGINT, TotalID BIGINT, ControlID BIGINT, DetailID1 BIGINT, DetailID2 BIGINT, Debit DECIMAL(18,4), Credit DECIMAL(18,4), Description NVARCHAR(2000), CostCenterID BIGINT, ProjectID BIGINT)
GO
-- The columns after Source hold the order state that the ledger reads through ViwAccSellFactorTrucks.
CREATE TABLE AccSellFactor (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Number BIGINT, OrderDate DATETIME,
    OrderTotalID BIGINT, OrderControlID BIGINT, OrderDetailID1 BIGINT, OrderDetailID2 BIGINT,
    SellerTotalID BIGINT, SellerControlID BIGINT, SellerDetailID1 BIGINT, SellerDetailID2 BIGINT,
    BuyerTotalID BIGINT, BuyerControlID BIGINT, BuyerDetailID1 BIGINT, BuyerDetailID2 BIGINT,
    Type BIGINT, Request DECIMAL(18,4), RequestUnit BIGINT, SellPrice DECIMAL(18,4), BuyPrice DECIMAL(18,4),
    SellPrice2 DECIMAL(18,4), BuyPrice2 DECIMAL(18,4), SellType INT, SellTime INT, BuyType INT, BuyTime INT,
    Destination NVARCHAR(200), AddDescriptionToDoc BIT, Description NVARCHAR(1000), City NVARCHAR(100),
    Address NVARCHAR(500), MelliCode NVARCHAR(50), BPeygiri NVARCHAR(100), Source NVARCHAR(200),
    BuyerRef BIGINT, RequestText NVARCHAR(200), SendDate DATETIME, ControlA BIT, ControlB BIT, ControlC BIT,
    ControlD BIT, Trailer BIT, Selected BIT, DocItemID BIGINT, DocItemRelationID BIGINT, DocItemType INT,
    UpdateDate DATETIME, Updater BIGINT, PrintCount INT, Tel NVARCHAR(100))
GO
CREATE TABLE AccSellFactorTrucks (ID BIGINT IDENTITY(1,1) PRIMARY KEY, FactorID BIGINT, [Date] DATETIME, Weigh DECIMAL(18,4), TruckNo NVARCHAR(50), HamlPrice DECIMAL(18,4), ChaperPrice DECIMAL(18,4), Pack FLOAT, BarName NVARCHAR(100), TruckName NVARCHAR(100), TruckTel NVARCHAR(50), BarnameSerial NVARCHAR(50), BSK NVARCHAR(50), DocItemID BIGINT)
GO
CREATE TABLE AccSellFactorAddress (ID BIGINT IDENTITY(1,1) PRIMARY KEY, Address NVARCHAR(500), Selected BIT, NoSpace NVARCHAR(500))
GO
-- One row per order and truck; an order with no truck yet gives one row with nothing loaded.
CREATE VIEW ViwAccSellFactorTrucks AS
SELECT f.*, dbo.FARSI_DATE2(f.OrderDate) AS OrderDatePer, COALESCE(t.Weigh, 0) AS TrucksWeight,
    t.DocItemID AS TrucksDocItemID, t.[Date] AS MinDate, t.[Date] AS MaxDate
FROM AccSellFactor f LEFT JOIN AccSellFactorTrucks t ON t.FactorID = f.ID
GO
